// Stand-in for UnityEngine's 2D components and assets: colliders (point tests for Physics2D), renderers that
// hold their settings (nothing is drawn), Rigidbody2D (plain integration of AddForce with drag), HingeJoint2D
// (settings only), Texture2D (PNG through StbImageSharp / StbImageWriteSharp), Sprite, Material, TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal abstract bool OverlapPoint(Vector2 local);
        internal Sprite SpriteHere => GetComponent<SpriteRenderer>()?.sprite;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        internal override void OnAdded()
        {
            if (SpriteHere is Sprite s)
            {
                size = s.Size;
                offset = s.Min + s.Size / 2;
            }
        }
        internal override bool OverlapPoint(Vector2 p) => Math.Abs(p.x - offset.x) <= size.x / 2 && Math.Abs(p.y - offset.y) <= size.y / 2;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override void OnAdded()
        {
            if (SpriteHere is Sprite s)
                points = new[] { s.Min, s.Min + new Vector2(s.Size.x, 0), s.Min + s.Size, s.Min + new Vector2(0, s.Size.y) };
        }
        /// <summary>
        /// Tests the axis-aligned bounding box of points rather than the polygon, and the points
        /// taken from a sprite are its rectangle. Unity's PolygonCollider2D tests the polygon
        /// itself and builds its shape from the sprite's outline.
        /// </summary>
        internal override bool OverlapPoint(Vector2 p) => points.Length > 0
            && p.x >= points.Min(q => q.x) && p.x <= points.Max(q => q.x) && p.y >= points.Min(q => q.y) && p.y <= points.Max(q => q.y);
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public float edgeRadius;
        internal override bool OverlapPoint(Vector2 p)
        {
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 a = points[i], ab = points[i + 1] - a, ap = p - a;
                float len = ab.x * ab.x + ab.y * ab.y;
                float t = len == 0 ? 0 : Mathf.Clamp((ap.x * ab.x + ap.y * ab.y) / len, 0, 1);
                Vector2 d = ap - ab * t;
                if (d.x * d.x + d.y * d.y <= edgeRadius * edgeRadius)
                    return true;
            }
            return false;
        }
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Vector2 size;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public enum ForceMode2D { Force }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1, drag, angularDrag = 0.05f, mass = 1;
        public bool isKinematic;
        public Vector2 velocity;
        Vector2 force;

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!isKinematic)
                force += f;
        }

        internal void Step(float dt)
        {
            // No gravity is applied here, whatever gravityScale holds, and angularDrag is unused.
            // Unity pulls a dynamic body down by the gravity setting times gravityScale.
            velocity = (velocity + force / mass * dt) * (1 / (1 + dt * drag));
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public struct JointAngleLimits2D
    {
        public float min, max;
    }

    public class HingeJoint2D : Behaviour
    {
        public Vector2 anchor, connectedAnchor;
        public bool autoConfigureConnectedAnchor = true, useLimits;
        public Rigidbody2D connectedBody;
        public JointAngleLimits2D limits;
    }

    public enum FilterMode { Point }

    public class Texture : Object
    {
        public FilterMode filterMode { get; set; }
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = color;
        }
        /// <summary>
        /// Does nothing in this stub, and SetPixel writes are read back at once. Unity uploads the
        /// changed pixels to the GPU in Apply.
        /// </summary>
        public void Apply() { }

        // Unity keeps rows bottom-up; PNG rows run top-down.
        public bool LoadImage(byte[] data)
        {
            var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                int row = height - 1 - i / width, at = (row * width + i % width) * 4;
                pixels[i] = new Color(image.Data[at] / 255f, image.Data[at + 1] / 255f, image.Data[at + 2] / 255f, image.Data[at + 3] / 255f);
            }
            // Always true here; Unity's LoadImage returns false when the data cannot be decoded.
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = pixels[(height - 1 - i / width) * width + i % width];
                float[] channels = { c.r, c.g, c.b, c.a };
                for (int k = 0; k < 4; k++)
                    data[i * 4 + k] = (byte)Math.Round(Mathf.Clamp(channels[k], 0, 1) * 255);
            }
            using var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
    }

    public class Sprite : Object
    {
        Vector2 normalizedPivot;
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        internal Vector2 Size => new Vector2(rect.width, rect.height) / pixelsPerUnit;
        internal Vector2 Min => new Vector2(-normalizedPivot.x * Size.x, -normalizedPivot.y * Size.y);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
            => new Sprite { texture = texture, rect = rect, normalizedPivot = pivot, pixelsPerUnit = pixelsPerUnit };
        public override string ToString() => $"Sprite {rect.width}x{rect.height}";
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public override string ToString() => name + " " + string.Join(" ", offsets.Select(o => $"{o.Key} offset {o.Value}"));
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
