using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
	/// <summary>
	/// Способ приёма объекта.
	/// </summary>
	public enum AcceptType
	{
		/// <summary>
		/// Объект проверяется по точке в UI.
		/// Реализовано только для слотов подвешиваемых низкоуровневых мувабл объектов.
		/// </summary>
		AcceptByPoint,

		/// <summary>
		/// Объект принимается или нет в результате прямой проверки столкновений.
		/// </summary>
		AcceptByCollider,

		/// <summary>
		/// Объект принимается или нет в результате метода IDragAbove
		/// </summary>
		DragAboveAccept,

		/// <summary>
		/// Расстояние от точки отпускания объекта до слота достаточно мало, чтобы объект принялся слотом.
		/// </summary>
		ReturnToSlot,

		/// <summary>
		/// Объект был передан в слот, как результат внешний влияний через вызов IParentPanel.SetObject().
		/// </summary>
		CodeAccept

	}
}
