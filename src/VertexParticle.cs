/*
 * Leaves a trail of afterimages of a skinned mesh. Start creates a fixed set of maxEmitCount
 * shadow objects, each with its own mesh baked from skinnedMesh, and cycles them through a queue.
 * While emit is on, LateUpdate bakes the current pose into the next queued shadow each time target
 * has moved emitDistance since the last emission, and detaches it to world space at target's pose.
 * Over shadowLifeTime it blends the shadow's _TintColor from startColor to endColor along
 * alphaCurve, then hides it. A shadow is reused only after its emit flag is cleared, on expiry
 * when loop is on or in Emit when loop is off.
 */
using UnityEngine;
using System.Collections.Generic;

using Gravity;
using Gravity.Chicken;

public class VertexParticle : MonoBehaviour
{
    public class GhostShadow
    {
        public Mesh mesh;

        public float lifeTime;

        public GameObject instance;

        public bool isAlive;

        public bool emit;

        public float startAlpha;

        public MaterialPropertyBlock block;

        public MeshRenderer renderer;
    }

    public SkinnedMeshRenderer skinnedMesh;

    public BoneData boneData;

    public Transform rootNode;

    public GameObject shadowPrefab;

    public float emitDistance;

    public float shadowLifeTime;

    private Vector3 lastPosition;

    public bool emit;

    public Transform target;

    public int maxEmitCount;

    public Vector3 positionOffset;

    [Rotation()]
    public Quaternion localRotation;

    public AnimationCurve alphaCurve;

    public Color startColor;
    
    public Color endColor;

    public bool loop;
    
    /// <summary>
    /// Holds the same objects as the queue; the array gives stable indexes for the per-frame fade,
    /// and the queue sets the order of reuse.
    /// </summary>
    private GhostShadow[] shadowsArray;

    private Queue<GhostShadow> shadows;

    private bool backMove;

    private Transform parentNode;

    private void Start()
    {
        lastPosition = target.position;

        shadows = new Queue<GhostShadow>();
        shadowsArray = new GhostShadow[maxEmitCount];

        // Applies the bone data to rootNode before the first bakes below.
        boneData.Apply(rootNode);

        for (int i = 0; i < maxEmitCount; i++)
        {
            GhostShadow ghostShadow = new GhostShadow();
            var mesh = new Mesh();
            ghostShadow.mesh = mesh;

            skinnedMesh.BakeMesh(mesh);

            ghostShadow.instance = Instantiate<GameObject>(shadowPrefab);

            ghostShadow.instance.SetActive(false);

            ghostShadow.instance.GetComponent<MeshFilter>().mesh = mesh;
            // Hidden shadows stay under this object and are detached only while shown.
            ghostShadow.instance.transform.SetParent(transform);

            shadows.Enqueue(ghostShadow);

            ghostShadow.block = new MaterialPropertyBlock();
            ghostShadow.renderer = ghostShadow.instance.GetComponent<MeshRenderer>();
            shadowsArray[i] = ghostShadow;
        }
    }

    private void LateUpdate()
    {
        for (int i = 0; i < maxEmitCount; i++)
        {
            var shadow = shadowsArray[i];

            // Shadows whose lifetime has run out are hidden and parented back (they stay queued
            // from their emit). With loop on, their emit flag is cleared so they can be reused.
            if (shadow.lifeTime < 0 && shadow.isAlive)
            {
                shadow.isAlive = false;
                shadow.instance.SetActive(false);
                shadow.instance.transform.SetParent(transform);
                if (loop)
                {
                    shadow.emit = false;
                }
            }
            else if (shadow.isAlive)
            {
                shadow.lifeTime -= Time.deltaTime;

                // Fraction of life used. With shadowLifeTime 0.5 and 0.2 left, 1 - 0.4 = 0.6 goes
                // into alphaCurve, whose output blends the two colours.
                float life = Mathf.Clamp01(1.0f - shadow.lifeTime / shadowLifeTime);
                // A property block overrides the tint per renderer without creating a new material
                // instance.
                shadow.renderer.GetPropertyBlock(shadow.block);
                shadow.block.SetColor("_TintColor", Color.Lerp(startColor, endColor, alphaCurve.Evaluate(life)));
                shadow.renderer.SetPropertyBlock(shadow.block);
            }
        }

        if (!emit)
        {
            return;
        }

        // Compares squared lengths to avoid a square root; an emitDistance of 0.5 means a squared
        // threshold of 0.25.
        float sqrDistance = (target.position - lastPosition).sqrMagnitude;
        if (sqrDistance < emitDistance * emitDistance)
        {
            return;
        }

        // Check if we can emit, make sure that the next shadow is ok to use
        var nextShadow = shadows.Peek();
        // The front of the queue is the shadow emitted longest ago. While its flag is still set,
        // nothing is emitted and lastPosition is not moved, so later frames keep trying. With loop
        // off, this caps a run at maxEmitCount shadows until Emit is called again.
        if (nextShadow.emit)
        {
            return;
        }

        DoEmitShadow();
    }

    private void DoEmitShadow()
    {
        var shadow = shadows.Dequeue();
        shadow.isAlive = true;
        shadow.emit = true;
        shadow.lifeTime = shadowLifeTime;

        // Re-bakes the current pose into this shadow's own mesh, replacing the pose from its last
        // use.
        skinnedMesh.BakeMesh(shadow.mesh);

        shadow.instance.SetActive(true);
        // Detached so the shadow stays in world space while the character moves on.
        shadow.instance.transform.SetParent(null);
        Vector3 offsetPosition = positionOffset;
        if (backMove)
        {
            // Moving backwards mirrors the offset along target's local z, so (0,0,1) becomes
            // (0,0,-1), and localRotation is not applied.
            offsetPosition.z = -offsetPosition.z;
        }
        shadow.instance.transform.position = target.TransformPoint(offsetPosition);
        if (backMove)
        {
            shadow.instance.transform.rotation = target.rotation;
        }
        else
        {
            shadow.instance.transform.rotation = target.rotation * localRotation;
        }
        // Copies target's local scale, not its world scale.
        shadow.instance.transform.localScale = target.localScale;

        // Goes to the back of the queue, so shadows are reused oldest first.
        shadows.Enqueue(shadow);

        // The next emission is measured from this point.
        lastPosition = target.position;
    }

    private void OnDestroy()
    {
        // Shown shadows have no parent, so they would not be destroyed with this object; each
        // instance and its mesh is destroyed here.
        foreach (var shadow in shadows)
        {
            Destroy(shadow.instance);
            Destroy(shadow.mesh);
        }
        shadows.Clear();
    }


    /// <summary>
    /// Turning emission on resets lastPosition, so the first shadow appears only after moving
    /// emitDistance. With loop off it clears every emit flag, even on shadows still fading, which
    /// allows a new run of up to maxEmitCount.
    /// </summary>
    public void Emit(bool enable, bool back = false)
    {
        parentNode = transform.parent;
        emit = enable;
        backMove = back;
        if (enable)
        {
            if (!loop)
            {
                foreach (var shadow in shadows)
                {
                    shadow.emit = false;
                }
            }
            lastPosition = target.position;
        }
    }
}
