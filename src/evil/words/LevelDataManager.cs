/*
 * Loads the puzzle list from a JSON file in streaming assets, splits it into packs of 10, and
 * converts between world, level node, pack and puzzle indexes. The singleton is created on first
 * access and survives scene loads. Refresh loads the data only once and then raises
 * OnLevelDataLoaded. Until Puzzles is set, IsLoaded is false, and callers use that to defer work
 * until the event fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using evil.words.models;
using LitJson;
using UnityEngine;

namespace evil.words
{
    public class LevelDataManager : MonoBehaviour
    {
        public delegate void LevelDataManagerEvent();
        
        static LevelDataManager _instance;
        public static LevelDataManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The object starts inactive so Awake waits until _instance is assigned. On
                    // SetActive(true), Awake sees itself as the instance and keeps the object
                    // across scenes.
                    var lmObject = new GameObject();
                    lmObject.SetActive(false);
                    _instance = lmObject.AddComponent<LevelDataManager>();
                    lmObject.name = "LevelDataManager";
                    lmObject.SetActive(true);
                }

                return _instance;
            }

            set { _instance = value; }
        }

        public static event LevelDataManagerEvent OnLevelDataLoaded;
        
        public List<WordPuzzle> Puzzles;
        public List<List<WordPuzzle>> LevelPacks;
        
        public bool IsLoaded
        {
            get { return Puzzles != null; }
        }
        
        public int GetPuzzleIndex(string puzzleId)
        {
            // Returns -1 when no puzzle has the id.
            return Puzzles.FindIndex(x => x.Id.Equals(puzzleId));
        }

        public WordPuzzle GetPuzzle(string levelId)
        {
            return Puzzles.Find(p => p.Id.Equals(levelId));
        }

        public List<WordPuzzle> GetLevelPackOfPuzzle(WordPuzzle wordPuzzle)
        {
            foreach (var levelPack in LevelPacks)
            {
                if (levelPack.Contains(wordPuzzle))
                {
                    return levelPack;
                }
            }

            return null;
        }
        
        public List<WordPuzzle> GetLevelPackById(string puzzleId)
        {
            // An unknown id gives a null puzzle, which no pack contains, so the result is null.
            var wordPuzzle = GetPuzzle(puzzleId);
            
            foreach (var levelPack in LevelPacks)
            {
                if (levelPack.Contains(wordPuzzle))
                {
                    return levelPack;
                }
            }

            return null;
        }

        public int GetLevelPackIndex(WordPuzzle wordPuzzle)
        {
            // Packs are filled in order, so the position found here equals the puzzle's index
            // divided by PACK_LENGTH.
            for (int i = 0; i < LevelPacks.Count; i++)
            {
                if (LevelPacks[i].Contains(wordPuzzle))
                {
                    return i;
                }
            }
            
            return -1;
        }

        public const int PACK_LENGTH = 10;
        public const int NumPuzzlesInWorld = 100;
        public const int NumLevelPacksInWorld = 10;

        /// <summary>
        /// Sorted by enum value, so positions in Keys follow the Worlds order, which
        /// GetWorldFromPuzzleIndex relies on.
        /// </summary>
        public static SortedDictionary<Worlds, string> WorldScenes = new SortedDictionary<Worlds, string>
        {
            {Worlds.Graveyard, "Graveyard-World"},
            {Worlds.Mushroom, "Mushroom-World"},
            {Worlds.Firelake, "Firelake-World"},
            {Worlds.Ruins, "Ruins-World"},
            {Worlds.Void, "Void-World"},
            {Worlds.Test, "Test-World"}
        };

        public Worlds WorldFromSceneName(string sceneName)
        {
            foreach (var pair in WorldScenes)
            {
                if (pair.Value == sceneName)
                {
                    return pair.Key;
                }
            }
            
            // Unknown scene names fall back to Graveyard.
            return Worlds.Graveyard;
        }

        public int GetLevelNodeIndex(int levelPackIndex)
        {
            // For example, pack 13 gives node 3. PACK_LENGTH and NumLevelPacksInWorld are both 10,
            // so this is the node within its world.
            return levelPackIndex % PACK_LENGTH;
        }

        public int GetLevelPackIndex(Worlds world, int levelNodeIndex)
        {
            // For example, a world with value 1 and node 3 gives pack 13.
            return (int)world * NumLevelPacksInWorld + levelNodeIndex;
        }

        public int GetLevelPackIndexOfPuzzle(int puzzleIndex)
        {
            return puzzleIndex / PACK_LENGTH;
        }

        public int GetPuzzleIndexOfLevelNode(Worlds world, int levelNodeIndex)
        {
            // Gives the first puzzle of the node: world 1, node 3 gives pack 13 and puzzle 130.
            return GetLevelPackIndex(world, levelNodeIndex) * PACK_LENGTH;
        }

        public Worlds GetWorldFromPuzzleIndex(int index)
        {
            // There are 100 puzzles per world, so index 250 gives position 2, the third key in
            // sorted order. An index past the last world throws from ElementAt.
            var worldIndex = index / NumPuzzlesInWorld;
            return WorldScenes.Keys.ElementAt(worldIndex);
        }

        public bool AllLevelsCompleted()
        {
            var index = Instance.GetPuzzleIndex(PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.previous_level_id));
            // True when the previously played level id is the final puzzle in the list.
            return index == Puzzles.Count - 1;
        }
        
        private void Awake()
        {
            // _instance already equals this when the object was created through the Instance
            // getter.
            if (_instance == null || _instance == this)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
        }

        public IEnumerator Refresh()
        {
            // Data is loaded only once; later calls go straight to raising the event.
            if (Puzzles == null)
            {
                yield return LoadData();
            }
    
            // Raised even when loading failed. In that case Puzzles stays null, and the next
            // Refresh tries again.
            if (OnLevelDataLoaded != null)
            {
                OnLevelDataLoaded();
            }
        }

        private IEnumerator LoadData()
        {
            var path = Path.Combine(Application.streamingAssetsPath, "evil-info.json");
            WWW www = new WWW(path);
            yield return www;

            if (www.error == null)
            {
                ParseJSON(www.text);
            }
            else
            {
                Debug.Log("ERROR: " + www.error);
            }
        }

        private void ParseJSON(string jsonString)
        {
            // Each entry needs question, answers, tiles, id and next_puzzle; answer_order and
            // timing-info are optional.
            JsonData puzzleEntries = JsonMapper.ToObject(jsonString)["puzzles"];
            Puzzles = new List<WordPuzzle>();
            
            for (int i = 0; i < puzzleEntries.Count; i++)
            {
                JsonData entry = puzzleEntries[i];

                var question = JsonMapper.ToObject<Question>(entry["question"].ToJson());
                var answers = JsonMapper.ToObject<Answer[]>(entry["answers"].ToJson());
                var tiles = JsonMapper.ToObject<Tile[]>(entry["tiles"].ToJson());

                IDictionary entryDictionary = entry;

                string[] order = null;
                if (entryDictionary.Contains("answer_order"))
                {
                    var answerOrder = entry["answer_order"].Cast<JsonData>();
                    // answer_order is an array of objects whose text fields become the order;
                    // without it, order stays null.
                    order = answerOrder.Select(c => c["text"].ToString()).ToArray();
                }

                int timingInfo = 0;
                if (entryDictionary.Contains("timing-info"))
                {
                    // Without timing-info the duration is 0.
                    timingInfo = (int)entry["timing-info"]["duration"];
                }
                
                string id = entry["id"].ToString();
                Puzzles.Add(new WordPuzzle(question, answers, tiles, id, entry["next_puzzle"].ToString(), timingInfo, order));
            }

            LevelPacks = new List<List<WordPuzzle>>();
            for (int i = 0; i < Puzzles.Count; i += PACK_LENGTH)
            {
                // The last pack takes whatever is left: 25 puzzles give packs of 10, 10 and 5.
                LevelPacks.Add(new List<WordPuzzle>(Puzzles.GetRange(i, Mathf.Min(PACK_LENGTH, Puzzles.Count - i))));
            }
        }
    }
}
