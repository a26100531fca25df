/*
 * Rebinds the SkinnedMeshRenderer on this GameObject to a skeleton under another root, looking up
 * each stored bone name and the root bone name with Transform.Find relative to that root.
 */
using System.Collections.Generic;
using UnityEngine;

// 用来记录SkinnedMeshRender的bone信息
public class BoneData : MonoBehaviour
{
    public string rootBoneName;
    public List<string> boneNames;

    public void Apply(Transform targetRootNode)
    {
        if (targetRootNode == null)
        {
            UnityEngine.Debug.LogError("targetRootNode is null");
            return;
        }

        SkinnedMeshRenderer targetRender = GetComponent<SkinnedMeshRenderer>();

        if (targetRender == null)
        {
            UnityEngine.Debug.LogError("SkinnedMeshRenderer is null");
            return;
        }

        List<Transform> boneTransforms = new List<Transform>();
        // Order is kept: the i-th name becomes bones[i], and the mesh's bone weights index into
        // that array, so the list must follow the mesh's own bone order.
        foreach (string boneName in boneNames)
        {
            Transform bone = targetRootNode.Find(boneName);
            if (bone == null)
            {
                UnityEngine.Debug.LogErrorFormat("Failed to find bone {0}", boneName);
                return;
            }
            boneTransforms.Add(bone);
        }

        Transform rootBone = targetRootNode.Find(rootBoneName);
        if (rootBone == null)
        {
            UnityEngine.Debug.LogErrorFormat("Failed to find bone {0}", rootBoneName);
            return;
        }

        // Reached only after every lookup succeeds, so a single missing bone leaves the renderer's
        // bones and rootBone unchanged.
        targetRender.bones = boneTransforms.ToArray();
        targetRender.rootBone = rootBone;
    }

}
