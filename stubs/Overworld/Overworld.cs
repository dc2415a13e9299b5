// Stand-in for the Overworld map package (Overworld): nodes joined by attachments, path search, users that walk them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Overworld
{
    // A one-way link to another node. A user may pass when passableByDefault, unless its tag is exempted
    // (and, when not passable by default, only exempted tags may pass).
    [Serializable]
    public class Attachment
    {
        public Node To;
        public bool passableByDefault = true;
        public List<string> passExemptions = new List<string>();

        internal Attachment(Node to) { To = to; }

        // Whether a user with this tag may walk attachment a (false for a missing attachment or end).
        internal static bool Passable(Attachment a, string tag)
        {
            return a != null && a.To != null && a.passableByDefault != a.passExemptions.Contains(tag);
        }
    }

    public class Node : MonoBehaviour
    {
        public List<Attachment> attachments = new List<Attachment>();
        public string nodeName = "";

        protected virtual void Awake()
        {
            if (string.IsNullOrEmpty(nodeName)) nodeName = gameObject.name;
        }

        public virtual void OnDestroy() { }

        // Stand-in only, for the host wiring a map: attachments both ways between this node and other.
        public void Connect(Node other)
        {
            attachments.Add(new Attachment(other));
            other.attachments.Add(new Attachment(this));
        }
    }

    public static class NodeHelper
    {
        // One turn: every live user with a path walks its next attachment.
        public static void advanceTime()
        {
            foreach (var user in UnityEngine.Object.FindObjectsOfType<NodeUser>())
                user.Advance();
        }
    }

    public class NodeManager : MonoBehaviour
    {
        public bool showAttachments;

        protected virtual void Start() { }
    }

    public class NodeUser : MonoBehaviour
    {
        public Node parentNode;
        public List<Attachment> attachmentPath = new List<Attachment>();
        public bool Moving;
        // Seconds one attachment takes to walk.
        const float MoveDuration = 0.3f;

        public event Action OnMoveStart;
        public event Action OnMove;
        public event Action OnMoveEnd;

        [NonSerialized] Node goal;
        [NonSerialized] Node moveTarget;
        [NonSerialized] Vector3 moveFrom;
        [NonSerialized] float moveTime;

        public void setGoal(Node goal) { this.goal = goal; }

        // Breadth-first search from parentNode to the goal over attachments this user's tag may pass.
        public void recalculatePath()
        {
            attachmentPath.Clear();
            if (parentNode == null || goal == null || parentNode == goal) return;
            var from = new Dictionary<Node, Node>();
            var via = new Dictionary<Node, Attachment>();
            var queue = new Queue<Node>();
            queue.Enqueue(parentNode);
            from[parentNode] = null;
            string tag = gameObject.tag;
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                if (node == goal)
                {
                    for (var n = goal; n != parentNode; n = from[n]) attachmentPath.Insert(0, via[n]);
                    return;
                }
                foreach (var a in node.attachments)
                {
                    if (!Attachment.Passable(a, tag) || from.ContainsKey(a.To)) continue;
                    from[a.To] = node;
                    via[a.To] = a;
                    queue.Enqueue(a.To);
                }
            }
        }

        public void teleportToNode(Node node)
        {
            attachmentPath.Clear();
            Moving = false;
            moveTarget = null;
            parentNode = node;
            if (node != null) transform.position = node.transform.position;
        }

        // Stand-in only (used by NodeHelper and NodePlayer): start walking the next attachment of the path.
        internal void Advance()
        {
            if (Moving || attachmentPath.Count == 0) return;
            var next = attachmentPath[0];
            attachmentPath.RemoveAt(0);
            if (!Attachment.Passable(next, gameObject.tag))
            {
                attachmentPath.Clear();
                return;
            }
            Moving = true;
            moveTarget = next.To;
            moveFrom = transform.position;
            moveTime = 0f;
            OnMoveStart?.Invoke();
        }

        void Update()
        {
            if (!Moving || moveTarget == null) return;
            moveTime += Time.deltaTime;
            if (moveTime >= MoveDuration) { Arrive(); return; }
            transform.position = Vector3.Lerp(moveFrom, moveTarget.transform.position, moveTime / MoveDuration);
            OnMove?.Invoke();
        }

        void Arrive()
        {
            transform.position = moveTarget.transform.position;
            parentNode = moveTarget;
            moveTarget = null;
            Moving = false;
            OnMove?.Invoke();
            OnMoveEnd?.Invoke();
        }
    }

    public class NodePlayer : MonoBehaviour
    {
        [NonSerialized] NodeUser user;
        public Vector2 moveVector;
        [NonSerialized] readonly TKSwipeRecognizer swipe = new TKSwipeRecognizer();

        public NodeUser NodeUserObject
        {
            get
            {
                if (user == null)
                {
                    user = GetComponent<NodeUser>();
                    if (user == null) user = gameObject.AddComponent<NodeUser>();
                }
                return user;
            }
        }

        // Reads swipes from the touch input (sent as OnSwiped(TKSwipeRecognizer)), then walks one attachment
        // from the current node in the direction of moveVector, if one lies within 45 degrees and may be passed.
        public void DoMovement()
        {
            if (swipe.Track()) BroadcastMessage("OnSwiped", swipe, SendMessageOptions.DontRequireReceiver);

            var nodeUser = NodeUserObject;
            if ((moveVector.x == 0f && moveVector.y == 0f) || nodeUser.Moving || nodeUser.parentNode == null) return;
            var dir = moveVector.normalized;
            moveVector = Vector2.zero;
            var here = nodeUser.parentNode.transform.position;
            Attachment best = null;
            float bestDot = 0.7071f;
            foreach (var a in nodeUser.parentNode.attachments)
            {
                if (!Attachment.Passable(a, gameObject.tag)) continue;
                Vector2 d = a.To.transform.position - here;
                if (d.magnitude <= 0f) continue;
                d = d.normalized;
                float dot = d.x * dir.x + d.y * dir.y;
                if (dot >= bestDot) { bestDot = dot; best = a; }
            }
            if (best == null) return;
            nodeUser.attachmentPath.Clear();
            nodeUser.attachmentPath.Add(best);
            nodeUser.Advance();
        }
    }
}
