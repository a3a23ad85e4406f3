/*
 * Moves an effect to its target in three linear jumps along the ground: one long arc, then two
 * shorter bounces past the target in the same direction. A ground-effect broadcast is sent at each
 * landing, and the particles stop after the last. Update spins the object by angel each frame
 * while enableRotate is set, and CloseSelf kills the running jumps.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class BounceMovingEffectAI : MovingEffectAI
{
    public Vector3 angel = Vector3.zero;
    public bool enableRotate = false;

    public float jumpLen = 0;

    void Update()
    {
        if (enableRotate)
            transform.Rotate(angel);
    }

    public override void SetStart()
    {
        base.SetStart();
        Vector3 start = new Vector3(transform.position.x, GameConfig.FLOOR_Y, transform.position.z);
        Vector3 end = new Vector3(m_targetPosition.x, GameConfig.FLOOR_Y, m_targetPosition.z);
        // Example: with jumpLen 0, m_targetDis 9 and speed 3, the first arc is 4.5 high and lasts
        // 3 seconds. It is followed by two half-second bounces 1.5 high that land 3 and 6 units
        // past the target.
        float height = m_targetDis / 2.0f;
        float bounceHeight = 0;

        //总时间
        float duration = m_targetDis / m_moveSpeed;

        //计算跳跃点，3段跳
        Vector3 jumpStep = Vector3.zero;
        Vector3 lastStep = Vector3.zero;
        // A non-zero jumpLen fixes each bounce's length and keeps the full arc height for the
        // bounces.
        if (jumpLen != 0)
        {
            jumpStep = Vector3.Normalize(end - start) * jumpLen;

            bounceHeight = height;
        }
        else
        {
            jumpStep = (end - start) / 3;
            bounceHeight = height / 3;
        }
        lastStep = jumpStep * 2;

        Vector3 end2 = end + jumpStep;
        Vector3 end3 = end + lastStep;

        transform.DOJump(end, height, 1, duration).SetEase(Ease.Linear).SetId("jump1").OnComplete(delegate ()
        {
            GlobalManage.m_globaManage.m_sceneModule.Handle_GROUND_EFFECT_BROADCAST_REQ(OwnerID, transform.position.x, transform.position.z, 7);
            transform.DOJump(end2, bounceHeight, 1, 0.5f).SetEase(Ease.Linear).SetId("jump2").OnComplete(delegate ()
            {
                GlobalManage.m_globaManage.m_sceneModule.Handle_GROUND_EFFECT_BROADCAST_REQ(OwnerID, transform.position.x, transform.position.z, 7);
                transform.DOJump(end3, bounceHeight, 1, 0.5f).SetEase(Ease.Linear).SetId("jump3").OnComplete(delegate ()
                {
                    GlobalManage.m_globaManage.m_sceneModule.Handle_GROUND_EFFECT_BROADCAST_REQ(OwnerID, transform.position.x, transform.position.z, 11);
                    // m_isStart is cleared only after the third landing.
                    m_isStart = false;
                    ResourceManager.StopParticle(transform, true);
                });
            });
        });
    }


    /// <summary>
    /// The jumps are killed by this transform, their target, so other bouncing instances keep
    /// their own.
    /// </summary>
    public override void CloseSelf()
    {
        //杀死跳跃动画
        DOTween.Kill(transform);
    }
}
