/*
 * Swaps the weapon look by id: it gets a weapon MeshFilter from ClothingManage and copies its
 * shared mesh and shared material onto this object's filter and renderer.
 */
using UnityEngine;

public class ReplaceWeapons : ReplaceEquipment
{
    public MeshFilter m_meshFilter;

    public override void Replace(int meshId)
    {
        MeshFilter newMeshInfo = DataEnvironment.m_instance.ClothingManage.GetWeapons(meshId);

        m_meshFilter.mesh = newMeshInfo.sharedMesh;

        m_meshFilter.GetComponent<Renderer>().material = newMeshInfo.GetComponent<Renderer>().sharedMaterial;
    }
}
