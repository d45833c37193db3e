// Stand-in for the Unity engine (no renderer): 2D physics and layers. Physics2D.Raycast finds the
// nearest enabled, axis-aligned BoxCollider2D on the ray; Rigidbody2D moves by its velocity each
// frame (no collisions); LayerMask reads the layer names from ProjectSettings/TagManager.asset.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static string[] layers;

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        private static string[] Layers => layers ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"))
            .SkipWhile(line => line.Trim() != "layers:").Skip(1)
            .TakeWhile(line => line.TrimStart().StartsWith("-"))
            .Select(line => line.Trim().Substring(1).Trim()).ToArray();

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(layer => layer >= 0).Aggregate(0, (mask, layer) => mask | 1 << layer);

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Layers, layerName);

        public static string LayerToName(int layer) => layer >= 0 && layer < Layers.Length ? Layers[layer] : "";
    }

    public struct RaycastHit2D
    {
        /// <summary>
        /// Keeps only the collider and the distance, whereas Unity's RaycastHit2D also gives point,
        /// normal, fraction and more; as in Unity, a miss leaves collider null.
        /// </summary>
        public BoxCollider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        // With no mask, every layer but Ignore Raycast (layer 2).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            Vector2 dir = direction * (1f / direction.magnitude);
            var nearest = new RaycastHit2D();
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (box.enabled && (layerMask & 1 << box.gameObject.layer) != 0 && box.Cast(origin, dir, out float hit)
                    && hit <= distance && (nearest.collider is null || hit < nearest.distance))
                {
                    nearest = new RaycastHit2D { collider = box, distance = hit };
                }
            }
            return nearest;
        }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1f, 1f), offset;

        // Slab test; a ray that starts inside the box hits it at distance 0.
        internal bool Cast(Vector2 origin, Vector2 dir, out float near)
        {
            Vector2 center = (Vector2)transform.position + offset;
            near = 0f;
            float far = float.PositiveInfinity;
            return Slab(origin.x - center.x, dir.x, size.x / 2f, ref near, ref far) && Slab(origin.y - center.y, dir.y, size.y / 2f, ref near, ref far);
        }

        private static bool Slab(float from, float dir, float half, ref float near, ref float far)
        {
            if (MathF.Abs(dir) < 1e-9f) return MathF.Abs(from) <= half;
            float t1 = (-half - from) / dir, t2 = (half - from) / dir;
            near = MathF.Max(near, MathF.Min(t1, t2));
            far = MathF.Min(far, MathF.Max(t1, t2));
            return near <= far;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = value;
        }
    }
}
