/*
 * Makes a transform wander endlessly around its starting local position. Each move picks a random
 * point within MoveRadius, tweens there at a random speed between MinSpeed and MaxSpeed, and picks
 * the next point on completion. If AnimateFacing is set, its X scale flips to 1 or −1 to face the
 * direction of travel.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace evil.words.overworld {
    public class RandomMove : MonoBehaviour
    {
        private Transform transf;
        public Transform AnimateFacing;

        private Vector3 startPosition;

        public float MoveRadius = 1;
        public float MinSpeed = 0.5f;
        public float MaxSpeed = 1f;

        // Use this for initialization
        IEnumerator Start()
        {
            transf = GetComponent<Transform>();
            yield return new WaitForFixedUpdate();

            startPosition = transf.localPosition;

            Move();
        }

        void Move()
        {
            // A random length along up, rotated by a random angle about Z, lands in a disc of
            // radius MoveRadius in the XY plane, and Z is kept. Example: value 0.5, radius 2 and
            // 90 degrees give offset (-1,0,0).
            var randomPosition = Vector3.up * UnityEngine.Random.value * MoveRadius;
            var targetPosition = startPosition + (Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.value * 360)) * randomPosition);

            var distance = Vector3.Distance(targetPosition, transf.localPosition);
            var speed = UnityEngine.Random.Range(MinSpeed, MaxSpeed);

            if(AnimateFacing != null)
            {
                AnimateFacing.DOScaleX(targetPosition.x - transf.localPosition.x >= 0 ? 1 : -1, 0.3f);
            }
            // Dividing distance by speed randomizes travel speed rather than travel time; a zero
            // distance gives a zero-length tween.
            transf.DOLocalMove(targetPosition, distance / speed).SetEase(Ease.InOutQuad).OnComplete(delegate
                {
                    Move();
                });
        }
    }
}
