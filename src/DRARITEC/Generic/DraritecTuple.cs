namespace DRARITEC.Generic
{
    /// <summary>
    /// Возвращает кортеж данных.
    /// </summary>
    /// <typeparam name="T1">Первое значение.</typeparam>
    /// <typeparam name="T2">Второе значение.</typeparam>
    public class DraritecTuple<T1, T2>
    {
        /// <summary>
        /// Both values start as the defaults of their types, for example null for references and 0
        /// for numbers.
        /// </summary>
        public DraritecTuple()
        {
            First = default(T1);
            Second = default(T2);
        }

        public DraritecTuple(T1 item1, T2 item2)
        {
            First = item1;
            Second = item2;
        }

        /// <summary>
        /// The setters are private, so a tuple cannot be changed after construction.
        /// </summary>
        public T1 First { get; private set; }

        public T2 Second { get; private set; }
    }

    /// <summary>
    /// Возвращает кортеж данных.
    /// </summary>
    /// <typeparam name="T1">Первое значение.</typeparam>
    /// <typeparam name="T2">Второе значение.</typeparam>
    /// <typeparam name="T3">Третье значение.</typeparam>
    public class DraritecTuple<T1, T2, T3>
    {
        public DraritecTuple()
        {
            First = default(T1);
            Second = default(T2);
            Third = default(T3);
        }

        public DraritecTuple(T1 item1, T2 item2, T3 item3)
        {
            First = item1;
            Second = item2;
            Third = item3;
        }

        /// <summary>
        /// The values are fixed at construction, like the two-value tuple.
        /// </summary>
        public T1 First { get; private set; }

        public T2 Second { get; private set; }

        public T3 Third { get; private set; }
    }

    /// <summary>
    /// Вспомогательный класс для создания <see cref="DraritecTuple{T1,T2}"/> и <see cref="DraritecTuple{T1,T2,T3}"/>.
    /// </summary>
    public static class DraritecTuple
    {
        /// <summary>
        /// Lets the compiler infer T1 and T2 from the arguments, so callers need not spell out the
        /// generic type.
        /// </summary>
        public static DraritecTuple<T1, T2> New<T1, T2>(T1 item1, T2 item2)
        {
            return new DraritecTuple<T1, T2>(item1, item2);
        }

        /// <summary>
        /// Infers all three type arguments from the values passed.
        /// </summary>
        public static DraritecTuple<T1, T2, T3> New<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
        {
            return new DraritecTuple<T1, T2, T3>(item1, item2, item3);
        }
    }
}
