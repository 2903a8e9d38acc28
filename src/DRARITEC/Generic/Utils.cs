using System;
using DRARITEC.Generic.Extensions;

namespace DRARITEC.Generic
{
    /// <summary>
    /// Вспомогательный класс с больим количеством полезных функций.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Обменять местами объекты.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">Первый объект.</param>
        /// <param name="b">Второй объект.</param>
        public static void Swap<T>(ref T a, ref T b)
        {
            // Uses a temporary so neither value is lost; works for both value and reference types.
            T t = a;
            a = b;
            b = t;
        }
        
        /// <summary>
        /// Запустить действие, перехватывая исключения.
        /// </summary>
        /// <param name="action">Запускаемое действие.</param>
        /// <param name="onFail">Вызывается при неуспешном выполнении <see cref="action"/>.</param>
        /// <returns>True, если действие успешно выполнено, иначе - False.</returns>
        public static bool Try(Action action, Action<Exception> onFail = null)
        {
            // Every exception is caught and passed to onFail; the call never throws.
            try
            {
                action();
            }
            catch (Exception error)
            {
                // Dispatch is called on onFail, which may be null.
                onFail.Dispatch(error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Запустить функцию, перехватывая исключения.
        /// </summary>
        /// <param name="action">Запускаемая функция.</param>
        /// <param name="onFail">Вызывается при неуспешном выполнении <see cref="action"/>.</param>
        /// <returns>Если функция успешно выполнена - возвращается результат ее работы, иначе - default(T).</returns>
        public static T TryFunc<T>(Func<T> action, Action<Exception> onFail = null)
        {
            try
            {
                return action();
            }
            catch (Exception error)
            {
                // On failure the caller gets default(T), which is also what a successful call may
                // return, so failure cannot be told from the result alone.
                onFail.Dispatch(error);
            }

            return default(T);
        }
    }
}
