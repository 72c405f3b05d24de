// Stand-in for Unity's renderers: Renderer keeps its material list (material is the first one;
// no per-renderer instancing, the materials are shared), MeshRenderer, and LineRenderer with its
// points. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        internal List<Material> materialList = new List<Material>();
        private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material material
        {
            get { return materialList.Count > 0 ? materialList[0] : null; }
            set { if (materialList.Count == 0) materialList.Add(value); else materialList[0] = value; }
        }
        public Material[] materials
        {
            get { return materialList.ToArray(); }
            set { materialList = new List<Material>(value ?? new Material[0]); }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];
        private bool m_Loop;

        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        /// <summary>Resizing keeps the existing points; new ones are zero.</summary>
        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, Mathf.Max(0, value)); }
        }

        /// <summary>An index out of range is logged as an error, as in Unity.</summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            positions[index] = position;
        }
        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.GetPosition index out of bounds!"); return Vector3.zero; }
            return positions[index];
        }
    }
}
