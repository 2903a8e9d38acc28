/*
 * Shows parental control and raises an event when age is confirmed.
 */
using System;

namespace QuaroLor
{
	public interface IParentalControl
	{  
		void ShowParentalControl();

		event Action AgeConfirmed;
	}
}
