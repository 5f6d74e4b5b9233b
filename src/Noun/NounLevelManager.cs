/*
 * Sets up and runs one hieroglyphic puzzle scene from a level handed over through static state.
 * SetNextlevel stores the level and its index, the scene is loaded, Awake checks the level against
 * the kernel version, and InitializeGame builds either the Slider board (InitType0) or the Match
 * board (InitType1). In Slider levels the player turns a four-card carousel (Handle, MoveLeft,
 * MoveRight) to spawn drag cards; Submit then checks every DragSlot and either fades the cards out
 * or calls Win. Match levels reach Win through CheckForWin once every hieroglyphic pair is hidden.
 * Win computes score, coins and stars, writes them, the unlock key and the try count to
 * BetterPlayerPrefs, and posts a first completion to a scoreboard, caching it if the post fails.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DiscordPresence;
using DranoNex;
using JetBrains.Annotations;
using Noun;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Random = System.Random;

// ReSharper disable Unity.PerformanceCriticalCodeInvocation
// ReSharper disable CheckNamespace

namespace Noun
{

    /// <summary>
    /// Utility class that contains every needed reference to contents in the scene.
    /// </summary>
    public class NounLevelManager : MonoBehaviour
    {
        /// <summary>
        /// Level Index Getter (attach to WinMenu)
        /// </summary>
        public static int CurrentIndex { get; private set; }

        /// <summary>
        /// Indicates if game IS playing currently
        /// </summary>
        public static bool IsPlaying;

        /// <summary>
        /// Sets if next level can start
        /// </summary>
        /// <param name="level">Level to start</param>
        /// <param name="index">Index of the level in the dict</param>
        public static void SetNextlevel([CanBeNull] SolrarixLevel level, int index = -1)
        {
            // Must be called before the game scene loads. Awake and InitializeGame go to the Error
            // scene unless the level is non-null and _canStart is set, and InitializeGame clears
            // _canStart, so reloading without a new call fails.
            _currentLevel = level;
            _canStart = true;
            // index is the level's position in NounCampagne.Levels or NounPairMatch.Levels, chosen
            // by level type; the default -1 marks a level from neither, which hides the next-level
            // button and stores stars by name.
            CurrentIndex = index;
        }

        /// <summary>
        /// Gets current level's settings
        /// </summary>
        /// <returns>Current level</returns>
        [CanBeNull] public static SolrarixLevel GetCurrentLevel()
        {
            // The static level stays set after Win and is replaced only by the next SetNextlevel
            // call.
            return _currentLevel;
        }

        /// <summary>
        /// The unlock key of the next level, with "PM" for pair levels.
        /// </summary>
        public static string NextLevelKey()
        {
            // Needs a non-null current level. Slider levels use no infix and the others use PM, so
            // with CurrentIndex 4 a Slider level gives isPlayable-5 and a Match level gives
            // isPlayablePM-5. Win sets this key to 1 and InitializeGame reads it to drop the skip
            // button.
            return "isPlayable" + (_currentLevel.Type == NounLevelType.Slider ? "" : "PM") + "-" + (CurrentIndex + 1);
        }


        /// <summary>
        /// Filled only by InitType0 with the empty, non-fixed slots. Submit needs every one to be
        /// correct, and ColorSlots empties them after a failure.
        /// </summary>
        public readonly List<DragSlot> Slots = new List<DragSlot>();
        /// <summary>
        /// Every drag card spawned from the carousel or by SolveSlot. ColorSlots destroys and
        /// clears them all after a failed submit.
        /// </summary>
        public readonly List<DragCard> Cards = new List<DragCard>();
        /// <summary>
        /// Carousel contents for Slider levels. The slider id is wrapped onto this list with Mod,
        /// so any integer id maps to an entry.
        /// </summary>
        private List<string> _hieroglyphics = new List<string>();
        /// <summary>
        /// Left-column hieroglyphic pairs of a Match level; CheckForWin calls Win once none of them
        /// is active in the hierarchy.
        /// </summary>
        private List<GameObject> _hieroglyphicsPairs = new List<GameObject>();

        /// <summary>
        /// Static, so the level chosen before a scene load is still there when this scene's Awake
        /// runs.
        /// </summary>
        [CanBeNull] private static SolrarixLevel _currentLevel;
        private static bool _canStart;
        /// <summary>
        /// Submit count for the current level. It is restored from and saved to the
        /// &lt;name&gt;-tries pref, so failed attempts survive reloads, and Win resets the saved
        /// value to 0.
        /// </summary>
        public int tries;
        /// <summary>
        /// Awake rejects any level whose MinimumVersion name collection does not contain this name.
        /// </summary>
        public const string KernelName = "Noun";
        // Kernel version is a constant
        public const int KernelVersion = 12;
        public const string KernelDisplayVersion = "Noun 2.1";

        // Just needed to swap between levels, different Types can share the scene
        public GameObject[] typesContents;
        public GameObject cardToMemorizePrefab;
        public GameObject fixedCardPrefab;
        public GameObject emptySlotPrefab;
        public GameObject userCardPrefab;
        /// <summary>
        /// Drag cards are created under this canvas and then moved under toPlayParent; each
        /// DragCard also gets this canvas.
        /// </summary>
        public Canvas canvas;

        //For Type 0
        public GameObject toMemorizeParent;
        /// <summary>
        /// Holds the slots, fixed cards and drag cards of Slider levels; InitType0 sets its height.
        /// </summary>
        public GameObject toPlayParent;

        // Type 0 done

        //For Type 1
        //Also uses toMemorizeParent
        public GameObject pairsParent;
        public GameObject hieroglyphicPair;
        /// <summary>
        /// Text cards of Match levels, placed in the right-hand column in shuffled order.
        /// </summary>
        public GameObject textPair;

        // Type 1 done

        // For the panels (always visible)
        public GameObject spinnerPanel;
        public GameObject pausePanel;
        public GameObject winPanel;

        // Utilitary, to the win panel
        public Button nextLevelButton;
        public Button skipButton;

        // Util, for Slider
        public GameObject cLeft;
        public GameObject cPrim;
        public GameObject cRight; // positions
        /// <summary>
        /// Off-screen fourth carousel card. Before each move it is loaded with the next sprite,
        /// then it slides in while one visible card slides out.
        /// </summary>
        public GameObject cM; // cache

        // The toast to use when player isn't win
        public GameObject toast;

        // if hints are enabled, used to show them
        public GameObject hints;

        // to update with current level state
        public Text task;

        // to put tutorials to
        public GameObject tutoParent;

        /// <summary>
        /// Index 0 is shown for Pair Match 1, index 1 for Level 1 and index 2 for Level 5, and only
        /// while no best score is stored for that level.
        /// </summary>
        public GameObject[] tutorialsPrefabs;

        // To play when lose 
        private AudioSource _errorAudio;


        /// <summary>
        /// Seeded from the level unless its Seed is -1, so the carousel and Match-text shuffles
        /// repeat for a given seed.
        /// </summary>
        private Random _random;
        /// <summary>
        /// Unbounded carousel position that Handle decrements and increments. Reads go through Mod,
        /// so -1 with 6 entries picks index 5.
        /// </summary>
        private int _currentSliderId;


        // Uses UI
        private void Awake()
        {
            // Same check as in InitializeGame, so a bad handover goes to the Error scene before
            // any level content is touched.
            if (!_canStart || _currentLevel == null)
            {
                ErrorText.SetNextErrorText("Trying to load a null Solrarix level");
                SceneManager.LoadScene("Error");
                return;
            }

            // MinimumVersion pairs a required kernel version with the accepted kernel names. While
            // KernelVersion is 12, a level asking for version 13, or one whose names lack Noun, is
            // rejected.
            if (_currentLevel.MinimumVersion.Item1 > KernelVersion || !_currentLevel.MinimumVersion.Item2.Contains(KernelName))
            {
                ErrorText.SetNextErrorText("Trying to load an incompatible Solrarix level\nPlease update the application");
                SceneManager.LoadScene("Error");
                return;
            }

            // Utilitary
            _errorAudio = GameObject.Find("Warning").GetComponent<AudioSource>();

            // The board is built in a coroutine that does all its work in one step and ends with
            // yield break.
            StartCoroutine(InitializeGame());
        }


        private static int Mod(int a, int b)
        {
            // Unlike C#'s %, the result is never negative: Mod(-7, 5) adds 5 twice to reach 3 and
            // returns 3 % 5 = 3. A b of zero or less, such as an empty carousel count, throws
            // ArithmeticException.
            if (b <= 0)
                throw new System.ArithmeticException();

            while (a < 0)
                a += b;

            return a % b;
        }

        // Uses UI
        private IEnumerator InitializeGame()
        {
            // Start time for the initialization duration logged at the end.
            float now = Time.realtimeSinceStartup;

            if (!_canStart || _currentLevel == null)
            {
                ErrorText.SetNextErrorText("Trying to load a null Solrarix level");
                SceneManager.LoadScene("Error");
                yield break;
            }

            // Clearing the flag means a later reload of this scene without a new SetNextlevel ends
            // in the Error scene.
            _canStart = false;
            IsPlaying = true;

            string name = _currentLevel.DisplayName;
            // Tests run in order: a name containing CUSTOM, then any indexed level (Classic), then
            // names containing Random or Daily, and otherwise Custom. An indexed level whose name
            // contains CUSTOM therefore still shows Custom.
            string state = "Playing " + (_currentLevel.Name.Contains("CUSTOM")
                ? "Custom"
                : CurrentIndex != -1
                    ? "Classic"
                    : _currentLevel.Name.Contains("Random")
                        ? "Random "
                        : _currentLevel.Name.Contains("Daily")
                            ? "Daily level "
                            : "Custom");

            // The presence start timestamp is the current Unix time in seconds.
            PresenceManager.UpdatePresence(name, state, System.DateTimeOffset.Now.ToUnixTimeSeconds());

            _random = _currentLevel.Seed == -1 ? new Random() : new Random(_currentLevel.Seed);

            // Type is used directly as an array index, so typesContents must be ordered by type
            // value.
            typesContents[_currentLevel.Type].SetActive(true);

            hints.SetActive(_currentLevel.CanUseHints);


            // Any other type value sets no task text and builds no board.
            switch (_currentLevel.Type)
            {
                case NounLevelType.Slider:
                    task.text = "Fill in the gaps with hieroglyphics";
                    InitType0();
                    break;
                case NounLevelType.Match:
                    task.text = "Select each hieroglyphic with its meaning";
                    // Match levels also hide the second and third children of the hints object,
                    // after it was activated just above.
                    if (_currentLevel.CanUseHints)
                    {
                        hints.transform.GetChild(2).gameObject.SetActive(false);
                        hints.transform.GetChild(1).gameObject.SetActive(false);
                    }

                    InitType1();
                    break;
            }

            // Tutorials appear only while the stored best score is 0, the default for a level
            // never won with a positive score.
            if (BetterPlayerPrefs.Prefs.Get("bestScore-" + _currentLevel.Name, 0) == 0)
            {
                switch (_currentLevel.Name)
                {
                    case "Pair Match 1":
                        Instantiate(tutorialsPrefabs[0], tutoParent.transform);
                        break;
                    case "Level 1":
                        Instantiate(tutorialsPrefabs[1], tutoParent.transform);
                        break;
                    case "Level 5":
                        Instantiate(tutorialsPrefabs[2], tutoParent.transform);
                        break;
                }
            }

            // The field's current value is the default when nothing is stored for this level.
            tries = BetterPlayerPrefs.Prefs.Get(_currentLevel.Name + "-tries", tries, true);

            //Set current level text
            foreach (GameObject label in GameObject.FindGameObjectsWithTag("LevelText"))
            {
                label.GetComponent<Text>().text = Translator.Current.Translate(_currentLevel.DisplayName);
            }

            // There is no next-level or skip button for unindexed levels or for the last entry.
            // With 10 levels, index 9 gives 10 >= 10, so both buttons are destroyed.
            if (CurrentIndex == -1 || CurrentIndex + 1
                >= (_currentLevel.Type == NounLevelType.Slider ? NounCampagne.Levels : NounPairMatch.Levels).Length
            )
            {
                Destroy(nextLevelButton.gameObject);
                Destroy(skipButton.gameObject);
            }
            else
            {
                // Once the next level is unlocked, only the skip button is removed; the next-level
                // button stays.
                if (BetterPlayerPrefs.Prefs.Get(NextLevelKey(), 0) == 1)
                {
                    Destroy(skipButton.gameObject);
                }

                nextLevelButton.gameObject.SetActive(true);
                // The listener hands over the next level through SetNextlevel and reloads this
                // same scene, which then rebuilds from the new static level.
                nextLevelButton.onClick.AddListener(() =>
                {
                    SetNextlevel((_currentLevel.Type == NounLevelType.Slider ? NounCampagne.Levels : NounPairMatch.Levels)[CurrentIndex + 1],
                        CurrentIndex + 1);
                    // An interstitial ad comes before the reload when PlayIndex is even, so on
                    // every other use of this button; in that case the scene loads in the ad's
                    // callback.
                    if (WinMenu.PlayIndex % 2 == 0)
                        AdManager.Current.ShowInterstitial(() =>
                            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex));
                    else
                        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                    WinMenu.PlayIndex++;
                });
            }

            // Hiding the spinner and starting the timer come last, so Submit, which needs
            // Timer.IsCounting, is ignored until setup is done.
            spinnerPanel.SetActive(false);
            pausePanel.SetActive(false);
            Timer.IsCounting = true;

            Debug.Log("Time for Initing level: " + (Time.realtimeSinceStartup - now).ToString("f6"));

            yield break;
        }

        /// <summary>
        /// Inits that kind of levels
        /// </summary>
        // Uses UI
        private void InitType1()
        {
            // The height fits all memorize cards: 150 plus 300 per card, so 1050 for three.
            toMemorizeParent.GetComponent<RectTransform>().sizeDelta =
                new Vector2(0, 150 + 300 * _currentLevel.MemorizeHieroglyphics.Length);
            toMemorizeParent.GetComponent<RectTransform>().localPosition = new Vector3(0, -10000, 0);

            for (int index = 0; index < _currentLevel.MemorizeHieroglyphics.Length; index++)
            {
                CaseToMemorize card = Instantiate(cardToMemorizePrefab, toMemorizeParent.transform)
                    .GetComponent<CaseToMemorize>(); //Create card
                // Cards stack downward 300 units apart at x 9, matching the parent's height step.
                card.GetComponent<RectTransform>().localPosition =
                    new Vector3(9, -300 * index, 0); //Drag to correct position
                card.id = _currentLevel.MemorizeHieroglyphics[index]; //Pass correct id
                card.Reload();
            }

            Debug.Log("Phase 1 terminée !");

            pairsParent.GetComponent<RectTransform>().sizeDelta =
                new Vector2(0, 150 + 200 * _currentLevel.Map.Length);

            // Left column: one pair per Map entry at x -187, 200 units apart, including entries
            // whose id is none.
            for (int index = 0; index < _currentLevel.Map.Length; index++)
            {
                GameObject pair = Instantiate(hieroglyphicPair, pairsParent.transform); //Create card
                pair.GetComponent<RectTransform>().localPosition =
                    new Vector3(-187, -10 - 200 * index, 0); //Drag to correct position
                pair.GetComponent<PairHieroglyphic>().id = _currentLevel.Map[index].Item1; //Pass correct id
                pair.GetComponent<PairHieroglyphic>().Reload();

                // Kept so CheckForWin can test which pairs are still visible.
                _hieroglyphicsPairs.Add(pair);
            }

            // Ownership update: each id from the memorize list and the Map is added once if it
            // loads, then any saved id that no longer loads is dropped before saving.
            var hls = BetterPlayerPrefs.Prefs.Get("owned-hieroglyphics", new List<string>());

            foreach (var hl in _currentLevel.MemorizeHieroglyphics)
            {
                if (!hls.Contains(hl) && Hieroglyphic.LoadByID(hl) != null)
                {
                    hls.Add(hl);
                }
            }

            foreach (var (hl, _) in _currentLevel.Map)
            {
                // none marks an empty Map entry and is never recorded.
                if (!hls.Contains(hl) && hl != "none" && Hieroglyphic.LoadByID(hl) != null)
                {
                    hls.Add(hl);
                }
            }

            hls = hls.Where(item => Hieroglyphic.LoadByID(item) != null).ToList();
            BetterPlayerPrefs.Prefs.Set("owned-hieroglyphics", hls);

            Debug.Log("Phase 2 terminée !");

            // Sorting the Map by random keys gives the right column a different order from the
            // left. The texts carry the same Item1 ids, so pairs match by id.
            var texts = _currentLevel.Map.OrderBy(_ => _random.Next()).ToArray();

            for (int index = 0; index < _currentLevel.Map.Length; index++)
            {
                GameObject pair = Instantiate(textPair, pairsParent.transform); //Create card
                pair.GetComponent<RectTransform>().localPosition =
                    new Vector3(192, -10 - 200 * index, 0); //Drag to correct position
                pair.GetComponent<PairText>().id = texts[index].Item1; //Pass correct id
                pair.GetComponent<PairText>().Reload();
            }

            Debug.Log("Phase 3 terminée !");
        }

        /// <summary>
        /// Inits that kind of levels
        /// </summary>
        // Uses UI
        private void InitType0()
        {
            // Builds the same memorize list as InitType1.
            toMemorizeParent.GetComponent<RectTransform>().sizeDelta =
                new Vector2(0, 150 + 300 * _currentLevel.MemorizeHieroglyphics.Length);
            toMemorizeParent.GetComponent<RectTransform>().localPosition = new Vector3(0, -10000, 0);

            for (int index = 0; index < _currentLevel.MemorizeHieroglyphics.Length; index++)
            {
                CaseToMemorize card = Instantiate(cardToMemorizePrefab, toMemorizeParent.transform)
                    .GetComponent<CaseToMemorize>(); //Create card
                card.GetComponent<RectTransform>().localPosition =
                    new Vector3(9, -300 * index, 0); //Drag to correct position
                card.id = _currentLevel.MemorizeHieroglyphics[index]; //Pass correct id
                card.Reload();
            }

            Debug.Log("Phase 1 terminée !");

            // The play area height is 150 plus 256 per Map entry, counting none entries.
            toPlayParent.GetComponent<RectTransform>().sizeDelta =
                new Vector2(0, 150 + 256 * _currentLevel.Map.Length);

            for (int index = 0; index < _currentLevel.Map.Length; index++)
            {
                // A none entry creates nothing, but its index still advances the 256-unit step, so
                // it leaves a gap.
                if (_currentLevel.Map[index].Item1 == "none")
                    continue;

                // Item2 true gives a fixed card showing the id; false gives an empty DragSlot that
                // expects the id.
                GameObject slot = Instantiate(
                    _currentLevel.Map[index].Item2 ? fixedCardPrefab : emptySlotPrefab, toPlayParent.transform); //Create card

                slot.GetComponent<RectTransform>().localPosition =
                    new Vector3(9, -256 * index, 0); //Drag to correct position

                if (_currentLevel.Map[index].Item2)
                {
                    slot.GetComponent<FixedCase>().id = _currentLevel.Map[index].Item1; //Pass correct id
                    slot.GetComponent<FixedCase>().Reload();
                }
                else
                {
                    Slots.Add(slot.GetComponent<DragSlot>());
                    // The slot stores the expected id, and SolveSlot reads it back to create the
                    // matching card.
                    Slots.Last().id = _currentLevel.Map[index].Item1;
                }
            }

            Debug.Log("Phase 2 terminée !");

            // Same ownership update as in InitType1; the saved list then also supplies the
            // carousel's distractors.
            var hls = BetterPlayerPrefs.Prefs.Get("owned-hieroglyphics", new List<string>());

            foreach (var hl in _currentLevel.MemorizeHieroglyphics)
            {
                if (!hls.Contains(hl) && Hieroglyphic.LoadByID(hl) != null)
                {
                    hls.Add(hl);
                }
            }

            foreach (var (hl, _) in _currentLevel.Map)
            {
                if (!hls.Contains(hl) && hl != "none" && Hieroglyphic.LoadByID(hl) != null)
                {
                    hls.Add(hl);
                }
            }

            hls = hls.Where(item => Hieroglyphic.LoadByID(item) != null).ToList();

            BetterPlayerPrefs.Prefs.Set("owned-hieroglyphics", hls);

            // owned is a separate list, so removing from it below leaves hls, which is being
            // iterated, unchanged.
            var owned = hls.ToList();

            foreach (string symbol in hls)
            {
                Debug.Log(symbol);
                // Hidden hieroglyphics are never offered as distractors.
                if (Hieroglyphic.LoadByID(symbol).Hidden)
                    owned.Remove(symbol);
            }

            _hieroglyphics.Clear();

            // The carousel first gets each distinct memorize id, then each distinct non-hidden Map
            // id. Each one is also removed from the distractor pool, so no id appears twice.
            foreach (string hl in _currentLevel.MemorizeHieroglyphics)
            {
                if (!_hieroglyphics.Contains(hl))
                {
                    _hieroglyphics.Add(hl);
                    owned.Remove(hl);
                }
            }

            foreach (var (hl, _) in _currentLevel.Map)
            {
                if (!_hieroglyphics.Contains(hl) && hl != "none" && !Hieroglyphic.LoadByID(hl).Hidden)
                {
                    _hieroglyphics.Add(hl);
                    owned.Remove(hl);
                }
            }

            hls = owned;

            // Up to five distractors are drawn without repetition from the remaining owned ids,
            // fewer if the pool runs out. For example, level ids A, B, C with pool D, E give a
            // carousel of A, B, C, D, E.
            for (int i = 0; i < 5 && hls.Count > 0; i++)
            {
                string hl = hls[_random.Next(0, hls.Count)];
                _hieroglyphics.Add(hl);
                hls.Remove(hl);
            }

            // Shuffled with the level's random, so a seeded level shows the same order every time.
            _hieroglyphics = _hieroglyphics.OrderBy(_ => _random.Next()).ToList();


            // InitSlider reads entries [^1], [0] and [1], so the list needs at least two entries.
            InitSlider();
            Debug.Log("Phase 3 terminée !");
        }

        public string GetCurrentSliderHieroglyphic()
        {
            // Wraps the unbounded slider id: with 6 entries and id 8, Mod returns 2. The entry is
            // resolved through LoadByID and its ID is returned.
            return Hieroglyphic.LoadByID(_hieroglyphics[Mod(_currentSliderId, _hieroglyphics.Count)]).ID;
        }

        private void InitSlider()
        {
            // The centre shows entry 0 and the side cards show its neighbours, matching a slider
            // id of 0.
            SetImg(cLeft, Hieroglyphic.LoadByID(_hieroglyphics[^1]).LoadSprite());
            SetImg(cPrim, Hieroglyphic.LoadByID(_hieroglyphics[0]).LoadSprite());
            SetImg(cRight, Hieroglyphic.LoadByID(_hieroglyphics[1]).LoadSprite());

            // The four objects are copied into locals so each listener keeps the object it was
            // attached to, while the cLeft, cPrim, cRight and cM fields rotate after every move.
            GameObject oLeft = cLeft;
            GameObject oPrim = cPrim;
            GameObject oRight = cRight;
            GameObject oM = cM;
            oLeft.GetComponent<Button>().onClick.AddListener(() => Handle(oLeft));
            oPrim.GetComponent<Button>().onClick.AddListener(() => Handle(oPrim));
            oRight.GetComponent<Button>().onClick.AddListener(() => Handle(oRight));
            oM.GetComponent<Button>().onClick.AddListener(() => Handle(oM));
        }

        /// <summary>
        /// Cleared while a carousel move runs, so clicks are ignored until MoveLeft or MoveRight
        /// sets it back.
        /// </summary>
        private bool _canMove = true;

        private void Handle(GameObject g)
        {
            if (!_canMove)
                return;
            // Roles are matched by name because the fields rotate among the four objects. A click
            // on whichever object is currently in the hidden cache role does nothing.
            if (g.name == cM.name)
                return;
            // The centre card spawns a DragCard with the current entry, created under the canvas
            // and then moved under toPlayParent. No animation runs here, so movement is re-enabled
            // at once.
            if (g.name == cPrim.name)
            {
                _canMove = false;
                GameObject card = Instantiate(userCardPrefab, canvas.transform);
                card.transform.position = new Vector3(0, 0, 0);
                Cards.Add(card.GetComponent<DragCard>());
                Cards.Last().canvas = canvas;
                Cards.Last().id = _hieroglyphics[Mod(_currentSliderId, _hieroglyphics.Count)];
                Cards.Last().Reload();
                card.transform.SetParent(toPlayParent.transform);
                _canMove = true;
                return;
            }

            // Moving left decrements the id and preloads cM with the entry to the left of the new
            // centre, because cM slides in on the left. With 5 entries and id 0, the id becomes -1
            // (entry 4) and cM gets entry 3.
            if (g.name == cLeft.name)
            {
                _canMove = false;
                _currentSliderId = _currentSliderId - 1;
                SetImg(cM, Hieroglyphic.LoadByID(_hieroglyphics[Mod(_currentSliderId - 1, _hieroglyphics.Count)]).LoadSprite());
                StartCoroutine(MoveLeft());
                return;
            }

            if (g.name == cRight.name)
            {
                _canMove = false;
                _currentSliderId = _currentSliderId + 1;
                // Mirror of the left case: id 0 becomes 1 and cM gets entry 2, ready to slide in
                // from the right.
                SetImg(cM, Hieroglyphic.LoadByID(_hieroglyphics[Mod(_currentSliderId + 1, _hieroglyphics.Count)]).LoadSprite());
                StartCoroutine(MoveRight());
            }
        }

        private IEnumerator MoveLeft()
        {
            // Start positions are captured once, so every frame interpolates between fixed points.
            Vector3 cPrimPos = cPrim.transform.position;
            Vector3 cLeftPos = cLeft.transform.position;
            Vector3 cRightPos = cRight.transform.position;
            Vector3 cMPos = cM.transform.position;

            Vector3 nextCmPos = cMPos;
            // The cache point is mirrored across world x 0. cM is placed at the negative x before
            // moving, and the same x taken positive is where the outgoing right card exits.
            cMPos.x = -math.abs(cMPos.x);
            nextCmPos.x = math.abs(cMPos.x);

            cM.transform.position = cMPos;

            // Runs for 25 frames. Positions use (i + 1) / 25, so the last frame lands exactly on
            // the target, while scales and alphas use i / 25. Left grows from 0.5 toward 1, the
            // centre shrinks toward 0.5, right shrinks toward 0.25 and cM grows from 0.25.
            for (float i = 0, steps = 25; i < steps; i++)
            {
                cLeft.transform.position = cLeftPos + ((i + 1) * (cPrimPos - cLeftPos) / steps);

                cLeft.transform.localScale = new Vector3(0.5f + ((1 * i) / steps) * 0.5f,
                    0.5f + ((1 * i) / steps) * 0.5f, 1);

                cPrim.transform.position = cPrimPos + ((i + 1) * (cRightPos - cPrimPos) / steps);

                cPrim.transform.localScale = new Vector3((1 - ((1 * i) / steps) * 0.5f),
                    1 - ((1 * i) / steps) * 0.5f, 1);

                cRight.transform.position = cRightPos + ((i + 1) * (nextCmPos - cRightPos) / steps);

                cRight.transform.localScale = new Vector3(0.5f - ((1 * i) / steps) * 0.25f,
                    0.5f - ((1 * i) / steps) * 0.25f, 1);

                cM.transform.position = cMPos + (((i + 1) * (cLeftPos - cMPos)) / steps);

                cM.transform.localScale = new Vector3(0.25f + ((1 * i) / steps) * 0.25f,
                    0.25f + ((1 * i) / steps) * 0.25f, 1);

                // cM fades in as the right card fades out.
                cM.GetComponent<CanvasGroup>().alpha = i * 1f / steps;
                cRight.GetComponent<CanvasGroup>().alpha = 1 - i * 1f / steps;

                yield return new WaitForEndOfFrame();
            }

            GameObject oldLeft = cLeft;

            GameObject oldPrim = cPrim;
            GameObject oldRight = cRight;
            GameObject oldM = cM;

            // Roles rotate with the motion: the old left becomes the centre, the centre becomes
            // right, right becomes the hidden cache and the old cache becomes left.
            cPrim = oldLeft;
            cRight = oldPrim;
            cM = oldRight;
            cLeft = oldM;

            _canMove = true;
        }

        private IEnumerator MoveRight()
        {
            Vector3 cPrimPos = cPrim.transform.position;
            Vector3 cLeftPos = cLeft.transform.position;
            Vector3 cRightPos = cRight.transform.position;
            Vector3 cMPos = cM.transform.position;

            // Mirror of MoveLeft: cM starts at the positive x, and the outgoing left card exits to
            // the same x on the left.
            Vector3 nextCmPos = cMPos;
            cMPos.x = math.abs(cMPos.x);
            nextCmPos.x = -math.abs(cMPos.x);

            cM.transform.position = cMPos;

            for (float i = 0, steps = 25; i < steps; i++)
            {
                cLeft.transform.position = cLeftPos + ((i + 1) * (nextCmPos - cLeftPos) / steps);

                //Différentes couches et taille des images
                cPrim.transform.position = cPrimPos + ((i + 1) * (cLeftPos - cPrimPos) / steps);

                cRight.transform.position = cRightPos + ((i + 1) * (cPrimPos - cRightPos) / steps);

                cM.transform.position = cMPos + (((i + 1) * (cRightPos - cMPos)) / steps);

                cRight.transform.localScale = new Vector3(0.5f + ((1 * i) / steps) * 0.5f,
                    0.5f + ((1 * i) / steps) * 0.5f, 1);

                cPrim.transform.localScale = new Vector3((1 - ((1 * i) / steps) * 0.5f),
                    1 - ((1 * i) / steps) * 0.5f, 1);


                cLeft.transform.localScale = new Vector3(0.5f - ((1 * i) / steps) * 0.25f,
                    0.5f - ((1 * i) / steps) * 0.25f, 1);

                cM.transform.localScale = new Vector3(0.25f + ((1 * i) / steps) * 0.25f,
                    0.25f + ((1 * i) / steps) * 0.25f, 1);

                cM.GetComponent<CanvasGroup>().alpha = i * 1f / steps;
                // cM fades in as the left card fades out.
                cLeft.GetComponent<CanvasGroup>().alpha = 1 - i * 1f / steps;

                yield return new WaitForEndOfFrame();
            }

            GameObject oldRight = cRight;

            GameObject oldPrim = cPrim;
            GameObject oldM = cM;
            GameObject oldLeft = cLeft;

            // The old right becomes the centre, the cache becomes right, left becomes the cache
            // and the centre becomes left.
            cPrim = oldRight;
            cRight = oldM;
            cM = oldLeft;
            cLeft = oldPrim;

            _canMove = true;
        }

        public void SolveSlot(DragSlot slot)
        {
            // Any card already in the slot is removed from Cards and destroyed before the correct
            // one replaces it.
            DragCard dc = slot.GetCard();

            if (dc != null)
            {
                Cards.Remove(dc);
                Destroy(dc.gameObject);
            }


            // A new card with the slot's expected id is created under the canvas, moved under
            // toPlayParent, aligned to the slot's anchored position and attached with SetCard.
            GameObject card = Instantiate(userCardPrefab, canvas.transform);
            card.transform.position = new Vector3(0, 0, 0);
            Cards.Add(card.GetComponent<DragCard>());
            Cards.Last().canvas = canvas;
            Cards.Last().id = slot.id;
            Cards.Last().Reload();
            card.transform.SetParent(toPlayParent.transform);
            card.GetComponent<RectTransform>().anchoredPosition = slot.GetComponent<RectTransform>().anchoredPosition;
            slot.SetCard(card.GetComponent<DragCard>());
        }


        /**
         * Called when a card is dropped
         */
        public void CleanCards()
        {
            // Resets the carousel to its start and rebuilds it from the level's own ids only,
            // without the distractors InitType0 added, then reshuffles it.
            _currentSliderId = 0;
            _hieroglyphics.Clear();
            
            foreach (string hl in _currentLevel.MemorizeHieroglyphics)
            {
                if (!_hieroglyphics.Contains(hl))
                {
                    _hieroglyphics.Add(hl);
                }
            }
            
            foreach (var (hl, _) in _currentLevel.Map)
            {
                if (!_hieroglyphics.Contains(hl) && hl != "none" && !Hieroglyphic.LoadByID(hl).Hidden)
                {
                    _hieroglyphics.Add(hl);
                }
            }
            
            _hieroglyphics = _hieroglyphics.OrderBy(_ => _random.Next()).ToList();

            // The side cards again show the last and second entries. cM is left as it is and is
            // reloaded on the next move.
            int index = _hieroglyphics.Count - 1;
            SetImg(cLeft, Hieroglyphic.LoadByID(_hieroglyphics[index]).LoadSprite());
            SetImg(cPrim, Hieroglyphic.LoadByID(_hieroglyphics[0]).LoadSprite());
            SetImg(cRight, Hieroglyphic.LoadByID(_hieroglyphics[1]).LoadSprite());
        }


        /**
         * Sets child with name Image icon sprite to Sprite s of GameObject g
         */
        private static void SetImg(GameObject g, Sprite s)
        {
            // Every direct child named Image gets the sprite; deeper descendants are not visited.
            foreach (Transform child in g.transform)
            {
                if (child.name == "Image")
                {
                    child.GetComponent<Image>().sprite = s;
                }
            }
        }

        /**
         * Animation when level fail
         */
        private IEnumerator ColorSlots()
        {
            // Fades all cards over 7 frames, with alpha going 6/7, 5/7 and so on down to 0, then
            // destroys them and empties every slot.
            for (int i = 1; i <= 7; i++)
            {
                foreach (DragCard card in Cards)
                {
                    card.GetComponent<CanvasGroup>().alpha = (7 - i) / 7f;
                }

                yield return new WaitForEndOfFrame();
            }

            foreach (DragCard card in Cards)
            {
                Destroy(card.gameObject);
            }

            foreach (DragSlot slot in Slots)
            {
                slot.SetCard(null);
            }

            // Cleared after destruction, so Cards holds no destroyed references.
            Cards.Clear();
        }

        public void Submit()
        {
            // Ignored before InitializeGame finishes and after Win stops the timer.
            if (!Timer.IsCounting)
                return;

            // Every submit counts and is saved at once, so a reload keeps the count.
            tries++;
            BetterPlayerPrefs.Prefs.Set(_currentLevel.Name + "-tries", tries, true);

            bool allObtained = true;

            // The first wrong slot ends the check. With no slots at all, as in Match levels,
            // allObtained stays true.
            foreach (DragSlot slot in Slots)
            {
                if (!slot.IsCorrect())
                {
                    allObtained = false;
                    break;
                }
            }

            if (allObtained)
            {
                StartCoroutine(Win());
            }
            else
            {
                _errorAudio.Play();
                // Disabling and then enabling the toast re-activates it even when it is still
                // showing from an earlier failure.
                toast.SetActive(false);
                toast.SetActive(true);

                StartCoroutine(ColorSlots());
            }
        }

        private IEnumerator Win()
        {
            if (_currentLevel == null)
                yield break;

            // Stopping the timer first also makes any later Submit return early.
            Timer.IsCounting = false;
            IsPlaying = false;

            // A stored stars key marks an earlier win. It lowers the coin factor below from 1.6 to
            // 0.8 and skips the scoreboard post.
            bool isAlreadyDone =
                BetterPlayerPrefs.Prefs.Has<int>(
                    "stars" + (_currentLevel.Type == NounLevelType.Slider ? "" : "PM") + "-" + CurrentIndex);

            BetterPlayerPrefs.Prefs.Set(_currentLevel.Name + "-tries", 0, true);

            // Tries are capped one below four times TwoStarsTime, so the second score factor's
            // numerator stays at least 1.
            int triesConsidered = System.Math.Min(tries, _currentLevel.TwoStarsTime * 4 - 1);

            // With TwoStarsTime 60, a time of 30 and 3 tries, (int)(200 - 40 * 30 / 60) = 180 is
            // multiplied by the integer quotient (240 - 3) / 20 = 11, giving 1980. A time above
            // five times TwoStarsTime makes the first factor negative, and a numerator under 20
            // makes the second factor 0.
            int score = (int)(200f - 40f * Timer.Time / _currentLevel.TwoStarsTime) *
                ((_currentLevel.TwoStarsTime * 4 - triesConsidered) / 20);

            if (score < 0)
                score = 0;

            // Continuing the example with CoinsCoefficient 1 on a first win: 1980 / 128 * 1.6 =
            // 24.75, which Convert.ToInt32 rounds to 25.
            int coins = System.Convert.ToInt32(
                (score / 128d) * _currentLevel.CoinsCoefficient * (isAlreadyDone ? .8 : 1.6));

            // Premium multiplies by 1.25 and rounds, so 25 becomes 31.
            if (BetterPlayerPrefs.Prefs.Get("Premium", false))
                coins = (int)System.Math.Round(coins * 1.25);

            BetterPlayerPrefs.Prefs.Set("Coins", BetterPlayerPrefs.Prefs.Get("Coins", 0) + coins);

            winPanel.SetActive(true);
            int timeSeconds = Timer.Time;
            int stars = 1;

            bool newBest = false;
            // Only a strictly higher score replaces the best score; the flag drives the BestScore
            // label.
            if (BetterPlayerPrefs.Prefs.Get("bestScore-" + _currentLevel.Name, 0) < score)
            {
                BetterPlayerPrefs.Prefs.Set("bestScore-" + _currentLevel.Name, score);
                newBest = true;
            }

            foreach (Transform panel in winPanel.transform)
            {
                switch (panel.name)
                {
                    case "Time":
                        // Minutes and seconds are zero-padded, then every 0 is replaced by the
                        // letter O, so 75 seconds reads Time : O1:15.
                        panel.gameObject.GetComponent<Text>().text =
                            "Time : " + (((timeSeconds - timeSeconds % 60) / 60).ToString("D2") + ":" + (timeSeconds % 60).ToString("D2"))
                                .Replace("0", "O");

                        break;

                    case "Moves":
                        panel.gameObject.GetComponent<Text>().text = Translator.Current.Translate("Tries : " + tries);
                        break;

                    case "Score":
                        panel.gameObject.GetComponent<Text>().text = Translator.Current.Translate("Score : " + score);
                        break;
                    case "CoinsText":
                        panel.gameObject.GetComponent<Text>().text =
                            Translator.Current.Translate("+ " + coins + " Coins !");
                        break;
                    case "BestScore":
                        if (newBest)
                            panel.gameObject.GetComponent<Text>().text = Translator.Current.Translate("Best score !");
                        break;
                    default:
                        // The remaining children are star images; stars starts at 1. Star2 is
                        // filled when both time and tries meet the two-star limits, Star3 needs
                        // those plus the three-star limits, and each adds one.
                        if (timeSeconds <= _currentLevel.TwoStarsTime && tries <= _currentLevel.TwoStarsTries)
                        {
                            if (panel.name == "Star2")
                            {
                                stars++;
                                panel.gameObject.GetComponent<Image>().sprite = TextureCache.Current.EtoilePleine;
                            }
                            else if (timeSeconds <= _currentLevel.ThreeStarsTime &&
                                tries <= _currentLevel.ThreeStarsTries && panel.name == "Star3")
                            {
                                stars++;
                                panel.gameObject.GetComponent<Image>().sprite = TextureCache.Current.EtoilePleine;
                            }
                        }

                        break;
                }
            }

            // if is the campaigne, not a random level
            if (CurrentIndex != -1)
            {
                // Only a better result than the stored one is written.
                var starsKey = "stars" + (_currentLevel.Type == NounLevelType.Slider ? "" : "PM") + "-" + CurrentIndex;
                if (BetterPlayerPrefs.Prefs.Get(starsKey, 0) < stars)
                {
                    // A replay that earns more stars raises the per-level star key, and total-stars
                    // only by the stars gained.
                    BetterPlayerPrefs.Prefs.Set("total-stars",
                        stars + BetterPlayerPrefs.Prefs.Get("total-stars", 0) - BetterPlayerPrefs.Prefs.Get(starsKey, 0));
                    // With 1 star stored and 3 earned, total-stars grows by 3 - 1 = 2 before the
                    // per-level key is raised.
                    BetterPlayerPrefs.Prefs.Set(starsKey, stars);
                }
            }
            else if (BetterPlayerPrefs.Prefs.Get("stars-" + _currentLevel.Name, 0) < stars)
            {
                // A level without index, such as a daily one, keeps its stars by name.
                BetterPlayerPrefs.Prefs.Set("stars-" + _currentLevel.Name, stars);
            }

            // Winning an indexed level unlocks the next index; InitializeGame reads that key on a
            // later run to drop the skip button.
            if (CurrentIndex != -1)
            {
                // Unlock key includes "PM" for pair levels.
                BetterPlayerPrefs.Prefs.Set(NextLevelKey(), 1);
            }


            // When isAlreadyDone is true (it was read before this run stored its stars), nothing
            // is posted.
            if (isAlreadyDone) yield break;

            var scorePush = new RalviFen.ScoreboardPush();

            var element = new RalviFen.ScoreBoardElement
            {
                UserID = BetterPlayerPrefs.Prefs.Get("UserID", 0),
                Level = _currentLevel.Name,
                Score = score,
                Stars = stars,
            };

            // Waits for the post to finish before reading its Result.
            yield return StartCoroutine(scorePush.Post(RalviFen.ApiMode.Release, element));

            // A missing or false Result counts as failure, and the element is then appended to the
            // list saved under cache_toPushToScoreboard.
            if (!scorePush.Result.HasValue || !scorePush.Result.Value)
            {
                Debug.LogError("Score can't be inserted !");

                var cache = BetterPlayerPrefs.Prefs.Get("cache_toPushToScoreboard",
                    new List<RalviFen.ScoreBoardElement>(), true);

                cache.Add(element);

                BetterPlayerPrefs.Prefs.Set("cache_toPushToScoreboard", cache, true);
            }
        }

        /// <summary>
        /// For type 1 (win when all are found)
        /// </summary>
        public void CheckForWin()
        {
            // Matched pairs are hidden in Match levels; once none is still active in the
            // hierarchy, including when the list is empty, Win runs.
            var visiblePairs = _hieroglyphicsPairs.Where(h => h.activeInHierarchy).ToArray();

            if (visiblePairs.Length == 0)
                StartCoroutine(Win());
        }
    }
}
