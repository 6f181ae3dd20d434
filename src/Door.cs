/*
 * Builds a ring of door pieces from a prefab and animates them sliding outward to open and back to
 * the centre to close. Open and Close only set state flags and play a sound, while Update moves
 * the pieces each frame until they reach the target distance. Once fully open, the door closes
 * itself after MaxOpenTime seconds. Click toggles the door only when it is at rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour
{
    public GameObject DoorPiecePrefab;
    public int PrefabPieces = 8;

    public float MaxOpenDistance = 10f;
    public float OpenAnimationTime = 1f;
    public float MaxOpenTime = 10f;

    private bool m_Opening = false;
    private bool m_Closing = false;
    private bool m_Open = false;
    private bool m_Closed = true;
    private float m_AnimationStart;
    private float m_OpenDistance = 0;

    private List<DoorPieceAux> doorPieces = new List<DoorPieceAux>();
    private AudioSource audioData;

    private class DoorPieceAux
    {
        public GameObject doorPiece;
        public float degree;
        public float rads;
        public float openRadsAngle; // Open angle in radians.
    }

    // Start is called before the first frame update
    void Start()
    {
        // Degrees set each piece's rotation and radians set its travel direction. Both describe
        // the same step: with 8 pieces that is 45° or π/4.
        var degrees = 360f / PrefabPieces;
        var radians = (2 * Mathf.PI) / PrefabPieces;

        for (int i = 0; i < PrefabPieces; i++)
        {
            var rotation = i * degrees;
            var angle = i * radians;

            var piece = Instantiate(DoorPiecePrefab, this.gameObject.transform, false);
            piece.transform.localRotation = Quaternion.Euler(0f, rotation, 0f);

            var doorPiece = new DoorPieceAux();
            doorPiece.doorPiece = piece;
            doorPiece.degree = rotation;
            doorPiece.rads = angle;
            // Each piece slides along the angle it is rotated to, so the ring spreads evenly.
            doorPiece.openRadsAngle = angle;

            doorPieces.Add(doorPiece);
        }

        audioData = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_Opening || m_Closing)
        {
            if (m_Opening)
            {
                // A steady speed that covers MaxOpenDistance in OpenAnimationTime seconds of game
                // time, ending exactly on the target.
                m_OpenDistance = Mathf.MoveTowards(m_OpenDistance, MaxOpenDistance, MaxOpenDistance / OpenAnimationTime * Time.deltaTime);
            }
            else
            {
                m_OpenDistance = Mathf.MoveTowards(m_OpenDistance, 0, MaxOpenDistance / OpenAnimationTime * Time.deltaTime);
            }

            foreach (var item in doorPieces)
            {
                // The offset points away along each piece's angle. At distance d, piece 0 (angle
                // 0) goes to (0, -d) and the piece at π/2 goes to (-d, 0). Height is kept.
                var x = -(float)(Math.Sin(item.openRadsAngle) * m_OpenDistance);
                var z = -(float)(Math.Cos(item.openRadsAngle) * m_OpenDistance);

                var newPos = new Vector3
                {
                    x = x,
                    y = item.doorPiece.transform.localPosition.y,
                    z = z,
                };

                item.doorPiece.transform.localPosition = newPos;
            }

            // The state settles once the pieces reach their target.
            if (m_OpenDistance == (m_Opening ? MaxOpenDistance : 0))
            {
                // Exactly one of open or closed becomes true, and the collider blocks passage only
                // when closed.
                m_Open = m_Opening;
                m_Closed = m_Closing;
                m_Closing = m_Opening = false;

                gameObject.GetComponent<BoxCollider>().enabled = m_Closed;
            }
        }

        // The timer counts from the Open call, so the animation time is part of MaxOpenTime. Close
        // clears m_Open, so this fires once.
        if (m_Open && !m_Closing)
        {
            if (Time.time - m_AnimationStart > MaxOpenTime)
            {
                Close();
            }
        }
    }

    public void Click()
    {
        // While animating, both m_Open and m_Closed are false, so clicks are ignored.
        if (m_Closed)
        {
            Open();
            return;
        }

        if (m_Open)
        {
            Close();
        }
    }

    public void Open()
    {
        // Calling this mid-close reverses the motion from the current distance rather than
        // restarting.
        m_AnimationStart = Time.time;
        m_Opening = true;
        m_Closing = false;
        m_Open = m_Closed = false;

        PlaySound();
    }

    public void Close()
    {
        m_AnimationStart = Time.time;
        m_Opening = false;
        m_Closing = true;
        m_Open = m_Closed = false;

        PlaySound();
    }

    private void PlaySound()
    {
        // The AudioSource is optional, and Play(0) starts it with no delay.
        if (audioData != null)
            audioData.Play(0);
    }
}
