/*
 * A level piece drawn as a four-vertex mesh quad rather than a sprite. Its materials alternate
 * between two choices using flags kept on a SectorLevel owner, so pieces built one after another
 * differ. Worms are parented to a separate pivot, and the rainbow swaps materials instead of
 * sprites.
 */
using UnityEngine;

public class MeshElement : LevelElement
{
    public MeshFilter meshFilter;
    public Material[] material;
    public Material[] goodMaterial;
    public Transform wormPivot;

    public override bool AttachWorm(GameObject worm)
    {
        if (worm == null || colorEffected)
            return false;

        // The worm goes under wormPivot instead of the piece root.
        worm.transform.SetParent(wormPivot);
        worm.transform.localRotation = Quaternion.identity;
        worm.transform.localPosition = wormOffset;
        worm.transform.localScale = Vector3.one;
        GameAudioManager.Instance.PlaySingleAudio("worm");

        state = LevelItemState.Worm;

        return true;
    }

    public void CreateMesh(Vector3[] vertex, Material currentMaterial = null)
    {
        SectorLevel sectorLevel = owner as SectorLevel;

        Mesh tileMesh = new Mesh();

        tileMesh.vertices = vertex;

        // The two triangles share the 0-1 diagonal; with the UVs below, vertices 0 and 1 are the
        // opposite corners (0,0) and (1,1).
        tileMesh.triangles = new int[] { 0, 1, 2, 1, 0, 3 };

        tileMesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1) };

        tileMesh.RecalculateBounds();
        tileMesh.RecalculateNormals();
        tileMesh.RecalculateTangents();

        meshFilter.sharedMesh = tileMesh;

        // target
        if (currentMaterial == null)
        {
            // Needs a SectorLevel owner here. Each good piece flips the level's flag, so good
            // pieces built in turn get material[0], material[1], material[0], and so on.
            if (category == LevelItemCategory.Good)
            {
                currentMaterial = sectorLevel.goodMaterialFlag ? material[0] : material[1];
                sectorLevel.goodMaterialFlag = !sectorLevel.goodMaterialFlag;
            }
            else if (category == LevelItemCategory.Bad)
            {
                currentMaterial = sectorLevel.badMaterialFlag ? material[0] : material[1];
                sectorLevel.badMaterialFlag = !sectorLevel.badMaterialFlag;
            }
            else
            {
                // Any other category always uses material[0].
                currentMaterial = material[0];
            }
        }

        meshFilter.GetComponent<MeshRenderer>().sharedMaterial = currentMaterial;
    }

    public override void OnColorItemEffected(bool effected)
    {
        SectorLevel sectorLevel = owner as SectorLevel;

        if (effected)
        {
            // A turned piece draws from goodMaterial and flips the same good flag that is used at
            // build time.
            Material tmpMaterial = sectorLevel.goodMaterialFlag ? goodMaterial[0] : goodMaterial[1];
            sectorLevel.goodMaterialFlag = !sectorLevel.goodMaterialFlag;
            meshFilter.GetComponent<MeshRenderer>().sharedMaterial = tmpMaterial;
            colorEffected = true;
        }
        else
        {
            // Reverting reads the flag without flipping it.
            Material tmpMaterial = sectorLevel.goodMaterialFlag ? material[0] : material[1];
            meshFilter.GetComponent<MeshRenderer>().sharedMaterial = tmpMaterial;
            colorEffected = false;
        }
    }

}
