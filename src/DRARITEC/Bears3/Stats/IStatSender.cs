/*
 * Contract for sending named stat events, with or without a parameter dictionary.
 */
using System.Collections.Generic;

namespace DRARITEC.Bears3.Stats
{
	public interface IStatSender
	{
		void SendEvent(string eventName, Dictionary<string, object> dictionary);

		void SendSimpleEvent(string eventName);
	}
}
