// Stand-in for the Unity engine: the world-space shape of a collider and the geometry behind the physics queries.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A collider's shape in world space: an oriented box, or a capsule (a segment with a radius;
    /// a sphere is a capsule whose segment is a point).
    /// </summary>
    internal struct PhysicsShape
    {
        private const float Epsilon = 1e-6f;

        public bool IsBox;
        public Vector3 Center;
        public Vector3 AxisX;
        public Vector3 AxisY;
        public Vector3 AxisZ;
        public Vector3 Half;
        public Vector3 P0;
        public Vector3 P1;
        public float Radius;

        public static PhysicsShape Box(Vector3 center, Quaternion rotation, Vector3 halfExtents)
        {
            return new PhysicsShape
            {
                IsBox = true,
                Center = center,
                AxisX = rotation * Vector3.right,
                AxisY = rotation * Vector3.up,
                AxisZ = rotation * Vector3.forward,
                Half = halfExtents
            };
        }

        public static PhysicsShape Capsule(Vector3 p0, Vector3 p1, float radius)
        {
            return new PhysicsShape { IsBox = false, Center = (p0 + p1) * 0.5f, P0 = p0, P1 = p1, Radius = radius };
        }

        public PhysicsShape Moved(Vector3 offset)
        {
            var moved = this;
            moved.Center += offset;
            moved.P0 += offset;
            moved.P1 += offset;
            return moved;
        }

        public Bounds GetBounds()
        {
            if (IsBox)
            {
                var extents = new Vector3(
                    Math.Abs(AxisX.x) * Half.x + Math.Abs(AxisY.x) * Half.y + Math.Abs(AxisZ.x) * Half.z,
                    Math.Abs(AxisX.y) * Half.x + Math.Abs(AxisY.y) * Half.y + Math.Abs(AxisZ.y) * Half.z,
                    Math.Abs(AxisX.z) * Half.x + Math.Abs(AxisY.z) * Half.y + Math.Abs(AxisZ.z) * Half.z);
                return new Bounds(Center, extents * 2f);
            }
            var r = new Vector3(Radius, Radius, Radius);
            var min = Vector3.Min(P0, P1) - r;
            var max = Vector3.Max(P0, P1) + r;
            return new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>The point of the shape nearest to p; p itself when it is inside.</summary>
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (IsBox)
            {
                var d = p - Center;
                return Center
                    + AxisX * Clamp(Vector3.Dot(d, AxisX), Half.x)
                    + AxisY * Clamp(Vector3.Dot(d, AxisY), Half.y)
                    + AxisZ * Clamp(Vector3.Dot(d, AxisZ), Half.z);
            }
            var c = ClosestOnSegment(p, P0, P1);
            var offset = p - c;
            var distance = offset.magnitude;
            return distance <= Radius ? p : c + offset * (Radius / distance);
        }

        /// <summary>
        /// The first point where the ray (unit direction) enters the shape, within maxDistance.
        /// A ray that starts inside the shape does not hit it.
        /// </summary>
        public bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            if (IsBox)
            {
                var o = origin - Center;
                var axes = new[] { AxisX, AxisY, AxisZ };
                var half = new[] { Half.x, Half.y, Half.z };
                var tMin = float.NegativeInfinity;
                var tMax = float.PositiveInfinity;
                for (var i = 0; i < 3; i++)
                {
                    var oi = Vector3.Dot(o, axes[i]);
                    var di = Vector3.Dot(direction, axes[i]);
                    if (Math.Abs(di) < Epsilon)
                    {
                        if (Math.Abs(oi) > half[i])
                        {
                            return false;
                        }
                        continue;
                    }
                    var t1 = (-half[i] - oi) / di;
                    var t2 = (half[i] - oi) / di;
                    if (t1 > t2)
                    {
                        var swap = t1;
                        t1 = t2;
                        t2 = swap;
                    }
                    tMin = Math.Max(tMin, t1);
                    tMax = Math.Min(tMax, t2);
                }
                if (tMin > tMax || tMin < 0f || tMin > maxDistance)
                {
                    return false;
                }
                distance = tMin;
                return true;
            }

            if ((origin - ClosestOnSegment(origin, P0, P1)).sqrMagnitude < Radius * Radius)
            {
                return false;
            }
            var best = float.PositiveInfinity;
            RaySphere(origin, direction, P0, Radius, ref best);
            RaySphere(origin, direction, P1, Radius, ref best);
            var axis = P1 - P0;
            var length = axis.magnitude;
            if (length > Epsilon)
            {
                var u = axis / length;
                var dp = direction - u * Vector3.Dot(direction, u);
                var m = origin - P0;
                var mp = m - u * Vector3.Dot(m, u);
                var a = Vector3.Dot(dp, dp);
                if (a > Epsilon)
                {
                    var b = Vector3.Dot(mp, dp);
                    var c = Vector3.Dot(mp, mp) - Radius * Radius;
                    var disc = b * b - a * c;
                    if (disc >= 0f)
                    {
                        var t = (-b - (float)Math.Sqrt(disc)) / a;
                        var s = Vector3.Dot(origin + direction * t - P0, u);
                        if (t >= 0f && s >= 0f && s <= length && t < best)
                        {
                            best = t;
                        }
                    }
                }
            }
            if (float.IsPositiveInfinity(best) || best > maxDistance)
            {
                return false;
            }
            distance = best;
            return true;
        }

        private static void RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, ref float best)
        {
            var m = origin - center;
            var b = Vector3.Dot(m, direction);
            var c = Vector3.Dot(m, m) - radius * radius;
            if (c > 0f && b > 0f)
            {
                return;
            }
            var disc = b * b - c;
            if (disc < 0f)
            {
                return;
            }
            var t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            if (t < best)
            {
                best = t;
            }
        }

        private static float Clamp(float value, float half)
        {
            return value < -half ? -half : value > half ? half : value;
        }

        public static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            var lengthSq = Vector3.Dot(ab, ab);
            if (lengthSq < Epsilon * Epsilon)
            {
                return a;
            }
            var t = Vector3.Dot(p - a, ab) / lengthSq;
            t = t < 0f ? 0f : t > 1f ? 1f : t;
            return a + ab * t;
        }
    }

    /// <summary>
    /// Overlap, distance and sweep tests between two shapes: separating axes for two boxes, exact
    /// distances for everything with a capsule (or sphere).
    /// </summary>
    internal static class PhysicsGeometry
    {
        private const float Epsilon = 1e-6f;
        private const float ContactTolerance = 1e-4f;

        public static bool Overlaps(PhysicsShape a, PhysicsShape b)
        {
            if (a.IsBox && b.IsBox)
            {
                return BoxesOverlap(a, b);
            }
            return Distance(a, b) <= 0f;
        }

        /// <summary>The gap between the shapes (negative or zero when they touch); not for two boxes.</summary>
        public static float Distance(PhysicsShape a, PhysicsShape b)
        {
            if (!a.IsBox && !b.IsBox)
            {
                return (float)Math.Sqrt(SegmentSegmentSqr(a.P0, a.P1, b.P0, b.P1)) - a.Radius - b.Radius;
            }
            if (a.IsBox)
            {
                return SegmentBoxDistance(b.P0, b.P1, a) - b.Radius;
            }
            return SegmentBoxDistance(a.P0, a.P1, b) - a.Radius;
        }

        /// <summary>
        /// Moves a along the unit direction up to maxDistance and finds where it first touches b.
        /// initialOverlap is set (and true returned) when they overlap before moving.
        /// </summary>
        public static bool Sweep(PhysicsShape a, Vector3 direction, PhysicsShape b, float maxDistance,
            out float distance, out Vector3 point, out bool initialOverlap)
        {
            distance = 0f;
            point = Vector3.zero;
            initialOverlap = false;
            if (a.IsBox && b.IsBox)
            {
                if (!SweepBoxes(a, direction, b, out var tEnter, out var tExit))
                {
                    return false;
                }
                if (tEnter <= 0f)
                {
                    if (tExit < 0f)
                    {
                        return false;
                    }
                    initialOverlap = tEnter < -ContactTolerance;
                    tEnter = 0f;
                }
                if (tEnter > maxDistance)
                {
                    return false;
                }
                distance = tEnter;
                if (!initialOverlap)
                {
                    point = b.ClosestPoint(a.Center + direction * distance);
                }
                return true;
            }

            var gap = Distance(a, b);
            if (gap < -ContactTolerance)
            {
                initialOverlap = true;
                return true;
            }
            // Bounding spheres give the latest time the shapes can still meet.
            var ra = BoundingRadius(a);
            var rb = BoundingRadius(b);
            var m = a.Center - b.Center;
            var r = ra + rb;
            var bm = Vector3.Dot(m, direction);
            var disc = bm * bm - (Vector3.Dot(m, m) - r * r);
            if (disc < 0f)
            {
                return false;
            }
            var limit = Math.Min(maxDistance, -bm + (float)Math.Sqrt(disc));
            var t = 0f;
            // Each step moves a forward by the current gap, at most 200 times. A touch that needs
            // more steps counts as no hit, whereas Unity's casts report any hit within
            // maxDistance.
            for (var i = 0; i < 200 && t <= limit; i++)
            {
                if (gap <= ContactTolerance)
                {
                    distance = t;
                    point = b.ClosestPoint(a.Center + direction * t);
                    return true;
                }
                t += gap;
                gap = Distance(a.Moved(direction * t), b);
            }
            return false;
        }

        private static float BoundingRadius(PhysicsShape s)
        {
            return s.IsBox ? s.Half.magnitude : (s.P1 - s.P0).magnitude * 0.5f + s.Radius;
        }

        private static Vector3[] Axes(PhysicsShape a, PhysicsShape b)
        {
            var axes = new Vector3[15];
            var ua = new[] { a.AxisX, a.AxisY, a.AxisZ };
            var ub = new[] { b.AxisX, b.AxisY, b.AxisZ };
            var n = 0;
            for (var i = 0; i < 3; i++)
            {
                axes[n++] = ua[i];
                axes[n++] = ub[i];
            }
            for (var i = 0; i < 3; i++)
            {
                for (var j = 0; j < 3; j++)
                {
                    var cross = Vector3.Cross(ua[i], ub[j]);
                    axes[n++] = cross.sqrMagnitude > Epsilon ? cross.normalized : Vector3.zero;
                }
            }
            return axes;
        }

        private static float ProjectedRadius(PhysicsShape box, Vector3 axis)
        {
            return Math.Abs(Vector3.Dot(box.AxisX, axis)) * box.Half.x
                + Math.Abs(Vector3.Dot(box.AxisY, axis)) * box.Half.y
                + Math.Abs(Vector3.Dot(box.AxisZ, axis)) * box.Half.z;
        }

        private static bool BoxesOverlap(PhysicsShape a, PhysicsShape b)
        {
            var d = b.Center - a.Center;
            foreach (var axis in Axes(a, b))
            {
                if (axis.sqrMagnitude == 0f)
                {
                    continue;
                }
                if (Math.Abs(Vector3.Dot(d, axis)) > ProjectedRadius(a, axis) + ProjectedRadius(b, axis))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Separating axes with motion: the time span in which box a, moving, overlaps box b.</summary>
        private static bool SweepBoxes(PhysicsShape a, Vector3 direction, PhysicsShape b, out float tEnter, out float tExit)
        {
            tEnter = float.NegativeInfinity;
            tExit = float.PositiveInfinity;
            var d = b.Center - a.Center;
            foreach (var axis in Axes(a, b))
            {
                if (axis.sqrMagnitude == 0f)
                {
                    continue;
                }
                var r = ProjectedRadius(a, axis) + ProjectedRadius(b, axis);
                var s = Vector3.Dot(d, axis);
                var v = Vector3.Dot(direction, axis);
                if (Math.Abs(v) < Epsilon)
                {
                    if (Math.Abs(s) > r)
                    {
                        return false;
                    }
                    continue;
                }
                var t1 = (s - r) / v;
                var t2 = (s + r) / v;
                if (t1 > t2)
                {
                    var swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                tEnter = Math.Max(tEnter, t1);
                tExit = Math.Min(tExit, t2);
                if (tEnter > tExit)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The distance from a segment to a box (0 inside), by a search along the segment.</summary>
        private static float SegmentBoxDistance(Vector3 p0, Vector3 p1, PhysicsShape box)
        {
            float DistanceAt(float s)
            {
                var q = p0 + (p1 - p0) * s;
                return (q - box.ClosestPoint(q)).magnitude;
            }

            if ((p1 - p0).sqrMagnitude < Epsilon * Epsilon)
            {
                return DistanceAt(0f);
            }
            var lo = 0f;
            var hi = 1f;
            for (var i = 0; i < 60 && hi - lo > 1e-7f; i++)
            {
                var m1 = lo + (hi - lo) / 3f;
                var m2 = hi - (hi - lo) / 3f;
                if (DistanceAt(m1) <= DistanceAt(m2))
                {
                    hi = m2;
                }
                else
                {
                    lo = m1;
                }
            }
            return Math.Min(DistanceAt((lo + hi) * 0.5f), Math.Min(DistanceAt(0f), DistanceAt(1f)));
        }

        /// <summary>Squared distance between segments p1-q1 and p2-q2.</summary>
        private static float SegmentSegmentSqr(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            var d1 = q1 - p1;
            var d2 = q2 - p2;
            var r = p1 - p2;
            var a = Vector3.Dot(d1, d1);
            var e = Vector3.Dot(d2, d2);
            var f = Vector3.Dot(d2, r);
            float s;
            float t;
            if (a <= Epsilon && e <= Epsilon)
            {
                return Vector3.Dot(r, r);
            }
            if (a <= Epsilon)
            {
                s = 0f;
                t = Clamp01(f / e);
            }
            else
            {
                var c = Vector3.Dot(d1, r);
                if (e <= Epsilon)
                {
                    t = 0f;
                    s = Clamp01(-c / a);
                }
                else
                {
                    var b = Vector3.Dot(d1, d2);
                    var denom = a * e - b * b;
                    s = denom > Epsilon ? Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Clamp01((b - c) / a);
                    }
                }
            }
            var diff = (p1 + d1 * s) - (p2 + d2 * t);
            return Vector3.Dot(diff, diff);
        }

        private static float Clamp01(float v)
        {
            return v < 0f ? 0f : v > 1f ? 1f : v;
        }
    }
}
