using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Swaps a skinned mesh by remapping the new mesh's bone names onto this object's own child
/// transforms.
/// </summary>
public class ReplaceClothing : ReplaceEquipment
{
	public SkinnedMeshRenderer m_myskinMeshRender;
    public Transform m_rootBone;

	public override void Replace(int meshId)
	{
		SkinnedMeshRenderer newMeshInfo = DataEnvironment.m_instance.ClothingManage.GetClothing(meshId);
		
		Transform[] myTransform = gameObject.GetComponentsInChildren<Transform>();

		Transform[] newTransform = newMeshInfo.bones;
		
		List<Transform> myBones = new List<Transform>();

		// Bones are matched by name; duplicate names add more than one entry and a missing name
		// shifts the order, so the bone array must line up with the mesh.
		foreach (Transform trans in newTransform)
		{
			foreach(Transform g in myTransform)
			{
				if (trans != null && g != null)
				{
					if (trans.name != g.name) continue;
					myBones.Add(g);
				}
			}
		}

		// 换装肯定要这样，解决展示插画有的部分丢失问题
		m_myskinMeshRender.bones = myBones.ToArray();
		m_myskinMeshRender.sharedMesh = newMeshInfo.sharedMesh;
		m_myskinMeshRender.sharedMaterials = newMeshInfo.sharedMaterials;

		m_myskinMeshRender.sharedMesh = newMeshInfo.sharedMesh;
		m_myskinMeshRender.rootBone = m_rootBone;
	}
}
