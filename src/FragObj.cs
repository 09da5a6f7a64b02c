/*
 * Declares only settings and motion state for a fragmenting thrown object: fragment list, speed,
 * gravity values, force, damage, hit sound and a manager reference, with no methods acting on them
 * here.
 */
using UnityEngine;
using System.Collections.Generic;

public class FragObj : MonoBehaviour {

    public List<GameObject> listFrag;
    public float m_speed;

    private Vector3 m_direction;
    private Vector3 m_dest;
    private Vector3 m_vStart;
    private float m_fHalf;

    private float m_fBoomTime;
    private float m_fHitRadius;

    private Vector2 m_direction2d;

    public float fGravity = 0.3f;
    private Vector2 vAccum = Vector2.zero;
    public float fFragGravity = 0.3f;

    public float m_force = 300.0f;
    public float m_nDmg = 20f;

    public Defines.SoundObj hitSound;

    private PlayManager manager;

    private float fUnClickableTime = 0f;
}
