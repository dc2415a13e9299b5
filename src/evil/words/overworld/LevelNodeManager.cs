/*
 * Static registry for the current world's map nodes. Awake takes the world from the active scene's
 * name. levelNodes is built on first read from every LevelNode under the parent of the first one
 * found, and each node gets its puzzle index. startNode and nextWorldNode are found on demand by
 * node name. OnDestroy clears these caches so the next map rebuilds them.
 */
using UnityEngine;
using Overworld;
using System.Collections.Generic;

using evil.words.models;

namespace evil.words.overworld
{
    public class LevelNodeManager : NodeManager
    {        

        static List<LevelNode> _levelNodes;
        static Node _startNode;
        static Node _exitNode;
        static Worlds _currentWorld;

        /// <summary>
        /// Falls back to the first node when the puzzle's pack lies outside the packs the current
        /// world returns for indices 0 and 9, or when the node index is -1 or past the list's end.
        /// </summary>
        public static LevelNode GetNodeForId(string puzzleId)
        {
            WordPuzzle p = LevelDataManager.Instance.GetPuzzle(puzzleId);
            int levelPackIndex = LevelDataManager.Instance.GetLevelPackIndex(p);

			if (levelPackIndex < LevelDataManager.Instance.GetLevelPackIndex(currentWorld, 0) ||
               levelPackIndex > LevelDataManager.Instance.GetLevelPackIndex(currentWorld, 9) ) {
				return levelNodes[0];
			}

			int nodeIdx = LevelDataManager.Instance.GetLevelNodeIndex(levelPackIndex);
			if (nodeIdx >= levelNodes.Count || nodeIdx == -1) {
				return levelNodes[0];
			}
			return levelNodes[nodeIdx];
        }

        public static Node startNode
        {
            get
            {
                if (_startNode == null) FindStartAndEndNodes();
                return _startNode;
            }
        }

        public static Node nextWorldNode
        {
            get
            {
                if (_exitNode == null) FindStartAndEndNodes();
                return _exitNode;
            }
        }

        public static List<LevelNode> levelNodes
        {
            get
            {
                if (_levelNodes == null)
                {
                    // Needs at least one active LevelNode, with all of them under the same parent.
                    // List order follows the hierarchy, and entry i gets the puzzle index for node
                    // i.
                    LevelNode someNode = GameObject.FindObjectOfType<LevelNode>();
                    Transform parent = someNode.transform.parent;
                    _levelNodes = new List<LevelNode>(parent.gameObject.GetComponentsInChildren<LevelNode>());
                    for (int i = 0; i < _levelNodes.Count; i++)
                    {
                        // Uses _currentWorld, so a read before this component's Awake would use
                        // whatever world was set last.
                        _levelNodes[i].PuzzleIndex = LevelDataManager.Instance.GetPuzzleIndexOfLevelNode(_currentWorld, i);
                    }
                }
                return _levelNodes;
            }
        }

        public static Worlds currentWorld
        {
            get
            {
                return _currentWorld;
            }
        }

        public static int GetNodeIndex(LevelNode node)
        {
            return levelNodes.IndexOf(node);
        }

        void Awake () {
            _currentWorld = LevelDataManager.Instance.WorldFromSceneName(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        protected override void Start()
        {
            showAttachments = false;
            base.Start();
        }

        public void OnDestroy() { 
            if (_levelNodes != null) _levelNodes.Clear();
            // Statics survive scene loads, so clearing them forces the next map to rebuild.
            // _currentWorld is left as is and replaced in the next Awake.
            _levelNodes = null; _startNode = null; _exitNode = null;
        }

        static void FindStartAndEndNodes()
        {
            // If several nodes share a name, the last one found wins. If none match, the field
            // stays null and the next read searches again.
            Node[] nodes = GameObject.FindObjectsOfType<Node>();
            foreach (Node node in nodes)
            {
                switch (node.nodeName)
                {
                    case "Start-Node":
                        _startNode = node;
                        break;
                    case "Next-World":
                        _exitNode = node;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
