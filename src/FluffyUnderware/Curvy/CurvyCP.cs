using System;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// Connection Heading enumeration
   /// </summary>
   public enum ConnectionHeadingEnum { Minus = -1, Sharp, Plus, Auto }

   /// <summary>
   /// Spline Bezier modes
   /// </summary>
   [Flags]
   public enum CurvyBezierModeEnum { None = 0, Direction = 1, Length = 2, Connections = 4 }
}
