/*
 * Draws a dark, translucent overlay with a rectangular hole in it. DrawRect builds one mesh that
 * covers a fixed 1080 by 1920 area centred on the local origin and leaves the given rectangle
 * open, except for a diagonal cut-off at each of its four corners. The same vertices and triangles
 * feed both the rendered mesh and a MeshCollider. Init adds the needed components the first time
 * DrawRect is called, and Start tints the material.
 */
using UnityEngine;

namespace UI.Guide
{
    public class GuidMask : MonoBehaviour
    {
        public Material m_mat;
        private Mesh m_mesh;
        /// <summary>
        /// This is a separate mesh for the collider; after each DrawRect it holds the same geometry
        /// as m_mesh.
        /// </summary>
        private Mesh m_coliMesh;
        private Rect m_rect;

        public GuidMask()
        {
        }

        /// <summary>
        /// Init runs only while m_mesh is still null, so repeated DrawRect calls never add a second
        /// set of renderer, collider, filter or UIPanel components.
        /// </summary>
        private void Init()
        {
            m_mesh = new Mesh();
            m_coliMesh = new Mesh();
            MeshRenderer mesh_render = base.gameObject.AddComponent<MeshRenderer>();
            mesh_render.material = m_mat;
            MeshCollider meColi = base.gameObject.AddComponent<MeshCollider>();
            MeshFilter mf = base.gameObject.AddComponent<MeshFilter>();
            mf.mesh = m_mesh;
            base.gameObject.AddComponent<UIPanel>();
        }
        void Start()
        {
            base.gameObject.renderer.material = m_mat;
            // The colour is black with alpha 0.6, so whatever lies behind the overlay stays partly
            // visible.
            base.gameObject.renderer.material.color = new Color(0f, 0f, 0f, 0.6f);
        }
        void Update()
        {
        }
        public void DrawRect(Rect rc)
        {
            if (m_mesh == null)
            {
                Init();
            }
            m_rect = rc;

            rc = m_rect;
            GameLog.Log(string.Format("rect xmin:{0} xmax:{1} ymin:{2} ymax:{3} ", rc.xMin, rc.xMax, rc.yMin, rc.yMax));
            // These are the outer bounds of the overlay: x runs from -540 to 540 and y from -960
            // to 960.
            Rect rectMask = new Rect();
            const float width = 1080;
            const float heigth = 1920;
            rectMask.xMin = -width * 0.5f;
            rectMask.xMax = width * 0.5f;
            rectMask.yMin = -heigth * 0.5f;
            rectMask.yMax = heigth * 0.5f;
            // This is the size of each corner cut-off: a quarter of the hole's width, used on both
            // axes. For a hole 200 wide, xTwo is 50, so each corner triangle has 50-unit legs
            // along the hole's edges.
            float xTwo = rc.width * 0.5f * 0.5f;

            float yTwo = rc.height * 0.5f;
            float minX = xTwo;
            // Left Center
            float lc1 = rc.xMin + xTwo * 6 / 6;
            float lc2 = lc1 - xTwo * 5 / 6;
            float lc3 = lc1 - xTwo * 4 / 6;
            float lc4 = lc1 - xTwo * 3 / 6;
            float lc5 = lc1 - xTwo * 2 / 6;
            float lc6 = lc1 - xTwo * 1 / 6;

            // Right Center
            float rc1 = rc.xMax - xTwo * 6 / 6;
            float rc2 = rc1 + xTwo * 5 / 6;
            float rc3 = rc1 + xTwo * 4 / 6;
            float rc4 = rc1 + xTwo * 3 / 6;
            float rc5 = rc1 + xTwo * 2 / 6;
            float rc6 = rc1 + xTwo * 1 / 6;

            // Top Center
            float tc1 = rc.yMin + xTwo * 6 / 6;
            float tc2 = tc1 - xTwo * 5 / 6;
            float tc3 = tc1 - xTwo * 4 / 6;
            float tc4 = tc1 - xTwo * 3 / 6;
            float tc5 = tc1 - xTwo * 2 / 6;
            float tc6 = tc1 - xTwo * 1 / 6;

            // Bottom Center
            float bc1 = rc.yMax - xTwo * 6 / 6;
            float bc2 = bc1 + xTwo * 5 / 6;
            float bc3 = bc1 + xTwo * 4 / 6;
            float bc4 = bc1 + xTwo * 3 / 6;
            float bc5 = bc1 + xTwo * 2 / 6;
            float bc6 = bc1 + xTwo * 1 / 6;

            // Vertices 12 to 39 form four fans of seven points, one per hole corner. Each fan runs
            // along the straight diagonal between points xTwo along the two edges, for example
            // from (rc.xMin, rc.yMax - xTwo) to (rc.xMin + xTwo, rc.yMax), with five evenly spaced
            // points between.
            Vector3[] vertics = new Vector3[40];

            // Vertices 0 to 11 are the overlay's outer corners and the hole's corners. The first
            // eight triangles use them to cover the full-width band beyond rc.yMax, the left and
            // right strips, and the band below rc.yMin between the hole's sides.
            vertics[0].Set(rectMask.xMin, rectMask.yMax, 0);
            vertics[1].Set(rectMask.xMax, rectMask.yMax, 0);
            vertics[2].Set(rectMask.xMin, rc.yMax, 0);
            vertics[3].Set(rectMask.xMax, rc.yMax, 0);
            vertics[4].Set(rectMask.xMin, rectMask.yMin, 0);
            vertics[5].Set(rc.xMin, rectMask.yMin, 0);
            vertics[6].Set(rc.xMax, rectMask.yMin, 0);
            vertics[7].Set(rectMask.xMax, rectMask.yMin, 0);
            vertics[8].Set(rc.xMin, rc.yMin, 0);
            vertics[9].Set(rc.xMax, rc.yMin, 0);
            vertics[10].Set(rc.xMin, rc.yMax, 0);
            vertics[11].Set(rc.xMax, rc.yMax, 0);
            vertics[12].Set(rc.xMin, bc1, 0);
            vertics[13].Set(lc2, bc6, 0);
            vertics[14].Set(lc3, bc5, 0);
            vertics[15].Set(lc4, bc4, 0);
            vertics[16].Set(lc5, bc3, 0);
            vertics[17].Set(lc6, bc2, 0);
            vertics[18].Set(lc1, rc.yMax, 0);
            vertics[19].Set(rc1, rc.yMax, 0);
            vertics[20].Set(rc6, bc2, 0);
            vertics[21].Set(rc5, bc3, 0);
            vertics[22].Set(rc4, bc4, 0);
            vertics[23].Set(rc3, bc5, 0);
            vertics[24].Set(rc2, bc6, 0);
            vertics[25].Set(rc.xMax, bc1, 0);
            vertics[26].Set(rc.xMax, tc1, 0);
            vertics[27].Set(rc2, tc6, 0);
            vertics[28].Set(rc3, tc5, 0);
            vertics[29].Set(rc4, tc4, 0);
            vertics[30].Set(rc5, tc3, 0);
            vertics[31].Set(rc6, tc2, 0);
            vertics[32].Set(rc1, rc.yMin, 0);
            vertics[33].Set(lc1, rc.yMin, 0);
            vertics[34].Set(lc6, tc2, 0);
            vertics[35].Set(lc5, tc3, 0);
            vertics[36].Set(lc4, tc4, 0);
            vertics[37].Set(lc3, tc5, 0);
            vertics[38].Set(lc2, tc6, 0);
            vertics[39].Set(rc.xMin, tc1, 0);


            // There are thirty-two triangles: eight for the frame, then six per corner, fanning
            // from hole corner 10, 11, 9 or 8 to consecutive diagonal points. Nothing covers the
            // rest of the hole, so it is neither drawn nor part of the collider.
            int[] tris = new int[]{0, 1, 2,2, 1, 3,2, 10, 4,4, 10, 5,8, 9, 5,5, 9, 6,11, 3, 6,6, 3, 7,12, 10, 13,13, 10, 14,14, 10, 15,15, 10, 16,16, 10, 17,17, 10, 18,19, 11, 20,20, 11, 21,21, 11, 22,22, 11, 23,23, 11, 24,24, 11, 25,26, 9, 27,27, 9, 28,28, 9, 29,29, 9, 30,30, 9, 31,31, 9, 32,33, 8, 34,34, 8, 35,35, 8, 36,36, 8, 37,37, 8, 38,38, 8, 39};

            // The collider is disabled while its mesh is refilled and enabled again afterwards, so
            // it takes the new triangles.
            MeshCollider meCollider = GetComponent<MeshCollider>();
            meCollider.enabled = false;
            meCollider.sharedMesh = m_coliMesh;
            m_coliMesh.vertices = vertics;
            m_coliMesh.triangles = tris;
            m_coliMesh.RecalculateBounds();
            meCollider.enabled = true;
            m_mesh.vertices = vertics;
            m_mesh.triangles = tris;
            m_mesh.RecalculateBounds();
        }
        public void OnClick()
        {
        }
    }
}
