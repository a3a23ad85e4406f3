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
		
		Transform[] myTransforms = gameObject.GetComponentsInChildren<Transform>();

		Transform[] newBones = newMeshInfo.bones;
		
		List<Transform> myBones = new List<Transform>();

		// Bones are matched by name, one entry per mesh bone (the first child of that name, or null
		// when none), so the bone array lines up with the mesh.
		foreach (Transform newBone in newBones)
		{
			Transform bone = null;
			foreach(Transform mine in myTransforms)
			{
				if (newBone != null && mine != null)
				{
					if (newBone.name != mine.name) continue;
					bone = mine;
					break;
				}
			}
			myBones.Add(bone);
		}

		// 换装肯定要这样，解决展示插画有的部分丢失问题
		m_myskinMeshRender.bones = myBones.ToArray();
		m_myskinMeshRender.sharedMesh = newMeshInfo.sharedMesh;
		m_myskinMeshRender.sharedMaterials = newMeshInfo.sharedMaterials;

		m_myskinMeshRender.sharedMesh = newMeshInfo.sharedMesh;
		m_myskinMeshRender.rootBone = m_rootBone;
	}
}
