namespace DRARITEC.Common
{

    /// <summary>
    /// Пара объектов определенных типов
    /// </summary>
    /// <typeparam name="TFirst">Первый тип</typeparam>
    /// <typeparam name="TSecond">Второй тип</typeparam>
    public class Pair<TFirst, TSecond>
    {
        /// <summary> Первый объект </summary>
        public TFirst First { get; set; }

        /// <summary>Второй объект</summary>
        public TSecond Second { get; set; }

        /// <summary>
        /// Возвращает объект запрошенного типа
        /// </summary>
        /// <typeparam name="TType">Тип объекта</typeparam>
        /// <returns>Объект требуемого типа либо null</returns>
        public TType Get<TType>() where TType : class
        {
            // When both values match the requested type, First wins. A null member never matches,
            // so two nulls return null.
            if (First is TType)
                return First as TType;
            if (Second is TType)
                return Second as TType;
            return null;
        }
    }
}
