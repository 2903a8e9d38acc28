using System;

namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// Curvy handling for values <0 or >1 (for relative positioning)
   /// </summary>
   public enum CurvyClamping { Clamp, Loop, PingPong }

   /// <summary>
   /// Interpolation methods
   /// </summary>
   public enum CurvyInterpolation { Linear, CatmullRom, TCB, Bezier }
   
   /// <summary>
   /// Default orientation for CurvySpline
   /// </summary>
   public enum CurvyOrientation { None, Dynamic, Static }

   /// <summary>
   /// Swirl modes
   /// </summary>
   public enum CurvyOrientationSwirl { None, Segment, AnchorGroup, AnchorGroupAbs }
   
   /// <summary>
   /// Coordinate systems
   /// </summary>
   public enum CurvyPlane { XY, XZ, YZ }

   /// <summary>
   /// Different methods for position calculation
   /// </summary>
   public enum CurvyPositionMode { Relative, WorldUnits } 

   /// <summary>
   /// Repeating order
   /// </summary>
   public enum CurvyRepeatingOrderEnum { Random, Row }

   /// <summary>
   /// Mesh Update methods
   /// </summary>
   public enum CurvyUpdateMethod { Update, LateUpdate, FixedUpdate }

   /// <summary>
   /// Gizmo drawing flags
   /// </summary>
   [Flags]
   public enum CurvySplineGizmos { None = 0, Curve = 2, Approximation = 4, Tangents = 8, Orientation = 16, Labels = 32, Metadata = 64, Bounds = 128, All = 0xffff }

}
