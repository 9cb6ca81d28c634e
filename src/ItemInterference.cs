/*
 * Scrolls a texture across an object's meshes. Start takes the MeshFilter on the object itself or,
 * when it has none, those on its direct children. For each one it sets the material tiling to 2×5
 * and rebuilds the mesh UVs from vertex x and z. Each Update adds speed times frame time to an
 * offset and writes that offset to every collected renderer. Only the Y speed has a setter, so
 * valx stays zero and the scroll runs along Y.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemInterference : MonoBehaviour
{
    /// <summary>
    /// Speeds in texture units per second; texx and texy are the running offsets built from them.
    /// </summary>
    private float valx, valy;
    private float texx, texy;
    private MeshRenderer[] renderers;

    void Start()
    {
        List<Mesh> itemMeshes = new List<Mesh>();
        List<MeshRenderer> gorenderer = new List<MeshRenderer>();
        // Children are searched only when the object itself has no MeshFilter, and only one level
        // deep.
        MeshFilter mf = GetComponent<MeshFilter>();
        if (mf != null)
        {
            // Reading .mesh gives this object its own mesh instance, so the UV rewrite below does
            // not touch the shared asset.
            itemMeshes.Add(mf.mesh);
            MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
            // Reading .material likewise gives each renderer its own material, which the per-frame
            // offset writes then change.
            mr.material.mainTextureScale = new Vector2(2.0f, 5.0f);
            gorenderer.Add(mr);
        }
        else
        {
            foreach (Transform t in gameObject.transform)
            {
                mf = t.gameObject.GetComponent<MeshFilter>();
                if (mf != null)
                {
                    itemMeshes.Add(mf.mesh);
                    MeshRenderer mr = t.gameObject.GetComponent<MeshRenderer>();
                    mr.material.mainTextureScale = new Vector2(2.0f, 5.0f);
                    gorenderer.Add(mr);
                }
            }
        }

        foreach (Mesh mesh in itemMeshes)
        {
            Vector3[] m_vertices = mesh.vertices;
            Vector2[] m_uvarray = new Vector2[m_vertices.Length];

            for (int i = 0; i < m_uvarray.Length; i++)
            {
                // Projects the texture from above in mesh-local space: vertex (1.5, 0.2, -3) gets
                // UV (1.5, -3), which the 2×5 tiling samples at (3, -15).
                m_uvarray[i] = new Vector2(m_vertices[i].x, m_vertices[i].z);
            }
            mesh.uv = m_uvarray;
        }
        // Kept for Update, so children added after Start never scroll.
        renderers = gorenderer.ToArray();
    }

    void Update()
    {
        // Offsets accumulate without bound: with valy 0.5, texy reaches 1.0 after two seconds.
        texx += valx * Time.deltaTime;
        texy += valy * Time.deltaTime;

        foreach (MeshRenderer renderer in renderers)
        {
            // Unity's null check also catches renderers destroyed since Start.
            if (renderer == null)
            {
                continue;
            }
            renderer.material.mainTextureOffset = new Vector2(texx, texy);
        }
    }

    /// <summary>
    /// Sets the Y scroll speed, not an offset.
    /// </summary>
    public float YOffset
    {
        set { this.valy = value; }
    }
}
