// Stand-in for Unity's 3-D physics queries and trigger messages. Each collider is an axis-aligned
// box in world space: its object's TransformPoint(center), sized by lossyScale (a sphere by radius
// times the largest scale, a capsule by radius sideways and height along its axis) and widened to
// hold its rotation. Raycast/Linecast test those boxes (layer masks, triggers per
// QueryTriggerInteraction, a box holding the start point is skipped, the nearest hit wins); within
// a frame they see the boxes where they were at Simulate, at the frame's first query or at the
// first query after a collider was created (like Unity with autoSyncTransforms off).
// Physics.Simulate (run by Runtime after FixedUpdate) sends OnTriggerEnter/Stay/Exit for pairs
// that overlap where one is a trigger; colliders of one GameObject never pair. No rigidbodies,
// no forces, no collision messages, no exact shapes; no Exit when a side is destroyed, disabled or
// deactivated (as in Unity).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Collider : Component
    {
        internal static int lastId;
        internal readonly int id = ++lastId;

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>Enabled, on a live active scene object: seen by queries and triggers.</summary>
        internal bool InWorld
        {
            get { return !destroyed && enabled && (object)owner != null && !owner.isPrefab && owner.activeInHierarchy; }
        }

        // The shape's centre and half size in local axes (already scaled).
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 HalfSize(Vector3 scale) { return Vector3.zero; }
        internal virtual bool Turns { get { return true; } }

        /// <summary>The world-space axis-aligned box around the collider: one walk up the
        /// parents gives the centre (TransformPoint), the lossy scale and the rotation.</summary>
        internal void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 c = LocalCenter, s = Vector3.one;
            Quaternion r = Quaternion.identity;
            bool turned = false;
            for (Transform t = owner.transformComponent; (object)t != null; t = t.parentTransform)
            {
                Vector3 ls = t.localScale;
                Quaternion lr = t.localRotation;
                c = new Vector3(c.x * ls.x, c.y * ls.y, c.z * ls.z);
                if (lr.x != 0f || lr.y != 0f || lr.z != 0f) { c = lr * c; r = lr * r; turned = true; }
                c += t.localPosition;
                s = new Vector3(s.x * ls.x, s.y * ls.y, s.z * ls.z);
            }
            Vector3 h = HalfSize(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            if (turned && Turns)
            {
                Vector3 ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
                h = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            }
            min = c - h;
            max = c + h;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 HalfSize(Vector3 scale) { return Vector3.Scale(size, scale) * 0.5f; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override bool Turns { get { return false; } }
        internal override Vector3 HalfSize(Vector3 scale)
        {
            float r = radius * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z));
            return new Vector3(r, r, r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis of the height: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 HalfSize(Vector3 scale)
        {
            float r, h;
            switch (direction)
            {
                case 0:
                    r = radius * Mathf.Max(scale.y, scale.z);
                    h = Mathf.Max(height * scale.x * 0.5f, r);
                    return new Vector3(h, r, r);
                case 2:
                    r = radius * Mathf.Max(scale.x, scale.y);
                    h = Mathf.Max(height * scale.z * 0.5f, r);
                    return new Vector3(r, r, h);
                default:
                    r = radius * Mathf.Max(scale.x, scale.z);
                    h = Mathf.Max(height * scale.y * 0.5f, r);
                    return new Vector3(r, h, r);
            }
        }
    }

    public struct Ray
    {
        private Vector3 rayDirection;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            rayDirection = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get { return rayDirection; } set { rayDirection = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + rayDirection * distance; }
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return hitCollider; } }
        public Transform transform { get { return Object.IsNull(hitCollider) ? null : hitCollider.transform; } }
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);
        private const float Epsilon = 1e-4f;

        #region Queries

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction.normalized, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return Cast(start, d.normalized, out hitInfo, d.magnitude, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        private struct Search
        {
            public Vector3 origin, direction;
            public int layerMask, index;
            public QueryTriggerInteraction query;
            public float best;
            public Vector3 normal;
        }

        /// <summary>The nearest box the ray enters within maxDistance: the boxes of the grid cells
        /// the ray crosses, in order, until a hit is nearer than the next cell.</summary>
        private static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = default;
            if (direction.sqrMagnitude == 0f || !(maxDistance >= 0f)) return false;
            Refresh();
            stamp++;
            Search s = new Search { origin = origin, direction = direction, layerMask = layerMask, query = query, best = maxDistance, index = -1 };
            for (int k = 0; k < largeCount; k++) Try(large[k], ref s);
            Walk(ref s, maxDistance);
            if (s.index < 0) return false;
            hitInfo = new RaycastHit { hitCollider = colliders[s.index], point = origin + direction * s.best, normal = s.normal, distance = s.best };
            return true;
        }

        /// <summary>Visits the cells under the ray (2-D DDA over x and z) from where it enters the grid.</summary>
        private static void Walk(ref Search s, float maxDistance)
        {
            Vector3 o = s.origin, d = s.direction;
            float t0 = 0f, t1 = maxDistance;
            if (cellsX == 0 || !Clip(o.x, d.x, gridMinX, gridMinX + cellsX * cellSize, ref t0, ref t1)
                || !Clip(o.z, d.z, gridMinZ, gridMinZ + cellsZ * cellSize, ref t0, ref t1)) return;
            int cx = Mathf.Clamp(Mathf.FloorToInt((o.x + d.x * t0 - gridMinX) / cellSize), 0, cellsX - 1);
            int cz = Mathf.Clamp(Mathf.FloorToInt((o.z + d.z * t0 - gridMinZ) / cellSize), 0, cellsZ - 1);
            float nextX = d.x > 0f ? (gridMinX + (cx + 1) * cellSize - o.x) / d.x : d.x < 0f ? (gridMinX + cx * cellSize - o.x) / d.x : float.PositiveInfinity;
            float nextZ = d.z > 0f ? (gridMinZ + (cz + 1) * cellSize - o.z) / d.z : d.z < 0f ? (gridMinZ + cz * cellSize - o.z) / d.z : float.PositiveInfinity;
            float stepX = d.x != 0f ? cellSize / Mathf.Abs(d.x) : float.PositiveInfinity;
            float stepZ = d.z != 0f ? cellSize / Mathf.Abs(d.z) : float.PositiveInfinity;
            while (true)
            {
                VisitCell(cx, cz, ref s);
                float leave = Mathf.Min(nextX, nextZ);
                if ((s.index >= 0 && s.best <= leave) || leave > t1) return;
                if (nextX < nextZ) { cx += d.x > 0f ? 1 : -1; nextX += stepX; }
                else { cz += d.z > 0f ? 1 : -1; nextZ += stepZ; }
                if (cx < 0 || cx >= cellsX || cz < 0 || cz >= cellsZ) return;
            }
        }

        private static bool Clip(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (d == 0f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) { float swap = a; a = b; b = swap; }
            t0 = Mathf.Max(t0, a);
            t1 = Mathf.Min(t1, b);
            return t0 <= t1;
        }

        private static void VisitCell(int cx, int cz, ref Search s)
        {
            long key = CellKey(cx, cz);
            int lo = 0, hi = cellEntries;
            while (lo < hi) { int mid = (lo + hi) / 2; if (cellKeys[mid] < key) lo = mid + 1; else hi = mid; }
            for (int k = lo; k < cellEntries && cellKeys[k] == key; k++) Try(cellItems[k], ref s);
        }

        /// <summary>Tests one gathered box; its collider's state (enabled, active, layer, trigger) is read now.</summary>
        private static void Try(int i, ref Search s)
        {
            if (seen[i] == stamp) return;
            seen[i] = stamp;
            Collider c = colliders[i];
            if (c.destroyed || (s.layerMask & (1 << c.owner.layer)) == 0) return;
            if ((c.isTrigger && s.query == QueryTriggerInteraction.Ignore) || !c.InWorld) return;
            if (!Enter(s.origin, s.direction, mins[i], maxs[i], out float t, out Vector3 normal)) return;
            if (s.index < 0 ? t > s.best : t > s.best || (t == s.best && i > s.index)) return;
            s.best = t;
            s.index = i;
            s.normal = normal;
        }

        /// <summary>Slab test: where the ray enters the box. False when the origin is in the box,
        /// when the ray misses it or only grazes a face or edge.</summary>
        private static bool Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y && o.z >= min.z && o.z <= max.z) return false;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            if (!Slab(o.x, d.x, min.x, max.x, 0, ref near, ref far, ref axis)
                || !Slab(o.y, d.y, min.y, max.y, 1, ref near, ref far, ref axis)
                || !Slab(o.z, d.z, min.z, max.z, 2, ref near, ref far, ref axis)) return false;
            if (axis < 0 || near >= far || near < 0f) return false;
            t = near;
            if (axis == 0) normal = new Vector3(d.x > 0f ? -1f : 1f, 0f, 0f);
            else if (axis == 1) normal = new Vector3(0f, d.y > 0f ? -1f : 1f, 0f);
            else normal = new Vector3(0f, 0f, d.z > 0f ? -1f : 1f);
            return true;
        }

        private static bool Slab(float o, float d, float min, float max, int a, ref float near, ref float far, ref int axis)
        {
            if (d == 0f) return o > min && o < max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
            if (t1 > near) { near = t1; axis = a; }
            if (t2 < far) far = t2;
            return true;
        }

        #endregion

        #region World

        // Every collider of a scene object (enabled or not) with its box, as gathered by the last
        // Simulate, or by the frame's first query, or by a query after a collider was created:
        // within a frame the queries see the boxes as of that moment (as Unity does with
        // autoSyncTransforms off); a collider's enabled, active, layer and trigger states are read live.
        private static Collider[] colliders = new Collider[0];
        private static Vector3[] mins = new Vector3[0], maxs = new Vector3[0];
        private static bool[] inWorld = new bool[0];
        private static int[] seen = new int[0];
        private static int count, stamp, gatheredFrame = -1, gatheredId = -1;

        // The query grid over x and z: (cell key, box index) sorted by key; boxes over many cells
        // are kept apart in `large`.
        private static long[] cellKeys = new long[0];
        private static int[] cellItems = new int[0], large = new int[0];
        private static int cellEntries, largeCount, cellsX, cellsZ;
        private static float cellSize, gridMinX, gridMinZ;
        private static bool gridBuilt;

        private static void Refresh()
        {
            if (gatheredFrame != Time.frameCount || gatheredId != Collider.lastId) Gather();
            if (!gridBuilt) BuildGrid();
        }

        private static void Gather()
        {
            List<Component> list = Runtime.engineComponents;
            if (colliders.Length < list.Count)
            {
                int n = list.Count * 2;
                colliders = new Collider[n]; mins = new Vector3[n]; maxs = new Vector3[n]; inWorld = new bool[n]; seen = new int[n];
                sorted = new long[n]; activeAll = new int[n]; activeTriggers = new int[n]; large = new int[n];
            }
            count = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (!(list[i] is Collider c) || c.destroyed || c.owner.isPrefab) continue;
                c.Box(out mins[count], out maxs[count]);
                colliders[count] = c;
                inWorld[count] = c.InWorld;
                count++;
            }
            gatheredFrame = Time.frameCount;
            gatheredId = Collider.lastId;
            gridBuilt = false;
        }

        private static long CellKey(int cx, int cz) { return ((long)cx << 32) | (uint)cz; }

        /// <summary>Cells as wide as the boxes are on average; a box goes in every cell it covers.</summary>
        private static void BuildGrid()
        {
            gridBuilt = true;
            cellEntries = largeCount = cellsX = cellsZ = 0;
            if (count == 0) return;
            float minX = float.PositiveInfinity, minZ = float.PositiveInfinity, maxX = float.NegativeInfinity, maxZ = float.NegativeInfinity;
            double widths = 0;
            for (int i = 0; i < count; i++)
            {
                minX = Mathf.Min(minX, mins[i].x); maxX = Mathf.Max(maxX, maxs[i].x);
                minZ = Mathf.Min(minZ, mins[i].z); maxZ = Mathf.Max(maxZ, maxs[i].z);
                widths += Mathf.Max(maxs[i].x - mins[i].x, maxs[i].z - mins[i].z);
            }
            cellSize = Mathf.Max((float)(widths / count), 0.01f);
            gridMinX = minX - Epsilon;
            gridMinZ = minZ - Epsilon;
            cellsX = Mathf.Min(Mathf.FloorToInt((maxX + Epsilon - gridMinX) / cellSize) + 1, 1 << 20);
            cellsZ = Mathf.Min(Mathf.FloorToInt((maxZ + Epsilon - gridMinZ) / cellSize) + 1, 1 << 20);
            int entries = 0;
            for (int pass = 0; pass < 2; pass++)
            {
                for (int i = 0; i < count; i++)
                {
                    int x0 = Cell(mins[i].x - Epsilon, gridMinX, cellsX), x1 = Cell(maxs[i].x + Epsilon, gridMinX, cellsX);
                    int z0 = Cell(mins[i].z - Epsilon, gridMinZ, cellsZ), z1 = Cell(maxs[i].z + Epsilon, gridMinZ, cellsZ);
                    if ((long)(x1 - x0 + 1) * (z1 - z0 + 1) > 64)
                    {
                        if (pass == 1) large[largeCount++] = i;
                        continue;
                    }
                    for (int x = x0; x <= x1; x++)
                        for (int z = z0; z <= z1; z++)
                        {
                            if (pass == 1) { cellKeys[cellEntries] = CellKey(x, z); cellItems[cellEntries] = i; cellEntries++; }
                            else entries++;
                        }
                }
                if (pass == 0 && cellKeys.Length < entries) { cellKeys = new long[entries * 2]; cellItems = new int[entries * 2]; }
            }
            System.Array.Sort(cellKeys, cellItems, 0, cellEntries);
        }

        private static int Cell(float v, float min, int cells) { return Mathf.Clamp(Mathf.FloorToInt((v - min) / cellSize), 0, cells - 1); }

        #endregion

        #region Triggers

        private static long[] sorted = new long[0];
        private static int[] activeAll = new int[0], activeTriggers = new int[0];
        private static int allCount, triggerCount;

        private static HashSet<long> current = new HashSet<long>(), previous = new HashSet<long>();
        private static List<(Collider, Collider, long)> currentList = new List<(Collider, Collider, long)>();
        private static List<(Collider, Collider, long)> previousList = new List<(Collider, Collider, long)>();

        /// <summary>Called by Runtime after FixedUpdate: finds the overlapping pairs with a trigger
        /// (sort by min x and sweep) and sends OnTriggerEnter, OnTriggerStay and OnTriggerExit.</summary>
        internal static void Simulate()
        {
            Gather();
            // Sorted by min x, ties in gathering order: a key holds the ordered bits of min x, then the index.
            int n = 0;
            for (int i = 0; i < count; i++)
            {
                if (!inWorld[i]) continue;
                int bits = System.BitConverter.SingleToInt32Bits(mins[i].x);
                if (bits < 0) bits ^= int.MaxValue;
                sorted[n++] = ((long)bits << 32) | (uint)i;
            }
            System.Array.Sort(sorted, 0, n);

            current.Clear();
            currentList.Clear();
            allCount = triggerCount = 0;
            for (int k = 0; k < n; k++)
            {
                int i = (int)(sorted[k] & 0xFFFFFFFF);
                bool trigger = colliders[i].isTrigger;
                if (trigger) Sweep(activeAll, ref allCount, i);
                else Sweep(activeTriggers, ref triggerCount, i);
                activeAll[allCount++] = i;
                if (trigger) activeTriggers[triggerCount++] = i;
            }

            foreach ((Collider a, Collider b, long key) in currentList)
                SendPair(previous.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter", a, b);
            foreach ((Collider a, Collider b, long key) in previousList)
                if (!current.Contains(key) && a.InWorld && b.InWorld) SendPair("OnTriggerExit", a, b);

            (previous, current) = (current, previous);
            (previousList, currentList) = (currentList, previousList);
        }

        /// <summary>Pairs box i with the earlier ones of `active` whose x range reaches it
        /// (overlapping by more than Epsilon on every axis), dropping those that end before it.</summary>
        private static void Sweep(int[] active, ref int activeCount, int i)
        {
            Vector3 min = mins[i], max = maxs[i];
            GameObject owner = colliders[i].owner;
            int kept = 0;
            for (int k = 0; k < activeCount; k++)
            {
                int j = active[k];
                Vector3 jMin = mins[j], jMax = maxs[j];
                if (jMax.x < min.x) continue;
                active[kept++] = j;
                if (colliders[j].owner == (object)owner) continue;
                if (jMin.x < max.x - Epsilon && min.x < jMax.x - Epsilon && jMin.y < max.y - Epsilon && min.y < jMax.y - Epsilon
                    && jMin.z < max.z - Epsilon && min.z < jMax.z - Epsilon)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.id > b.id) { Collider swap = a; a = b; b = swap; }
                    long key = ((long)a.id << 32) | (uint)b.id;
                    if (current.Add(key)) currentList.Add((a, b, key));
                }
            }
            activeCount = kept;
        }

        private static void SendPair(string message, Collider a, Collider b)
        {
            SendAll(a, message, b);
            SendAll(b, message, a);
        }

        /// <summary>The message to every awoken script of the collider's object, disabled ones too.</summary>
        private static void SendAll(Collider to, string message, Collider other)
        {
            if (to.destroyed || other.destroyed) return;
            List<Component> components = to.owner.components;
            for (int i = 0; i < components.Count; i++)
                if (components[i] is MonoBehaviour mb && mb.awoken && !mb.destroyed) Runtime.Send(mb, message, other);
        }

        #endregion
    }

    /// <summary>Stand-in for Unity's Physics2D: there is no 2-D physics, SyncTransforms does nothing.</summary>
    public static class Physics2D
    {
        public static void SyncTransforms() { }
    }
}
