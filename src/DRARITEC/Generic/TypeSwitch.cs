using System;

namespace DRARITEC.Generic
{
    /// <summary>
    /// Switch-конструкция для обходного решения невозможности использовать switch для объектов языка C#.
    /// </summary>
    internal static class TypeSwitch
    {
        public class CaseInfo
        {
            public bool IsDefault { get; set; }
            
            public Type Target { get; set; }
            
            public Action<object> Action { get; set; }
        }

        /// <summary>
        /// Runs the first case whose Target is assignable from the source's type, or the first
        /// Default met, then stops; order matters, so a Default placed early hides later cases.
        /// </summary>
        public static void Do(object source, params CaseInfo[] cases)
        {
            var type = source.GetType();
            foreach (var entry in cases)
            {
                if (entry.IsDefault || entry.Target.IsAssignableFrom(type))
                {
                    // The source itself is passed, so Case<T>(Action<T>) gets it as a T.
                    entry.Action(source);
                    break;
                }
            }
        }

        /// <summary>
        /// Target is the type to match; the action ignores the argument it receives.
        /// </summary>
        public static CaseInfo Case<T>(Action action)
        {
            return new CaseInfo
            {
                Action = x => action(),
                Target = typeof(T)
            };
        }

        public static CaseInfo Case<T>(Action<T> action)
        {
            return new CaseInfo
            {
                Action = x => action((T) x),
                Target = typeof(T)
            };
        }

        public static CaseInfo Default(Action action)
        {
            return new CaseInfo
            {
                Action = x => action(),
                IsDefault = true
            };
        }
    }
}
