/*
 * Runs a spelling mini-game for the last tracked card. It loads that card's word object, spawns a
 * letter prefab and a background slot for each non-space character, and uses 2D physics to knock a
 * random subset of letters loose so the player can drag them back. StartActionImplementation
 * schedules CreateWord and then BreakWord with Invoke, and a state field moves from
 * WaitingToBreakWord to WordIsBroken to WordIsRestored. The word is restored either when every
 * position counts as placed or when TryFinishBreakWordAction sends the letters home. The action
 * ends only after the word sound and the closing scale animation both report done, and
 * ActionEndImplementation then destroys everything that was created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AR;
using DG.Tweening;
using ZenvoRix;
using UnityEngine;
using UnityEngine.Serialization;

public class BreakWordAction : TAction
{
    private const string CharacterPrefabsPath = "Spelling/CharacterPrefabs/English";

    private const string CharacterBackgroundPrefabPath = "Spelling/CharacterBackgroundReference";

    private const float MinScale = 0.6f;

    /// <summary>
    /// FormerlySerializedAs here and on the other serialized fields lets data saved under the
    /// lowercase names load into these fields.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("physicsParams")]
    private PhysicsParams _physicsParams = default(PhysicsParams);

    private ConfirmAction _confirmAction;

    private SoundPlayer _wordSoundPlayer;

    [SerializeField]
    [FormerlySerializedAs("charactersParent")]
    private Transform _charactersParent;

    [SerializeField]
    [FormerlySerializedAs("charactersBackgroundParent")]
    private Transform _charactersBackgroundParent;

    [SerializeField]
    [FormerlySerializedAs("raycastCamera")]
    private DPRaycastCamera _raycastCamera;

    [SerializeField]
    [FormerlySerializedAs("orthoCamera")]
    private Camera _orthoCamera;

    [SerializeField]
    [FormerlySerializedAs("backgroundImage")]
    private SVGImporter.SVGImage _backgroundImage;

    [SerializeField]
    [FormerlySerializedAs("particleTransform")]
    private Transform _particleTransform;

    private Languages _currentLanguage;

    private Word _currentWord;

    /// <summary>
    /// Read from SpellingDifficultyManager and clamped to the number of drawable characters. It
    /// becomes the capacity of the draggable index list, and that capacity decides how many letters
    /// are knocked loose.
    /// </summary>
    private int _numCharactersToRestore;

    /// <summary>
    /// Also read from the difficulty parameters. It is passed only to the background slots of
    /// draggable letters.
    /// </summary>
    private bool _underlinedCharacters = false;

    /// <summary>
    /// Holds every spawned letter, draggable or not. OpenCharactersEyes and CleanUp walk this list,
    /// while the drag handlers use _charactersList.
    /// </summary>
    private List<CharacterDragController> _characters = new List<CharacterDragController>();

    private const float HorizontalScale = 0.8f;

    /// <summary>
    /// Counts spaces and fixed letters while the word is built, and draggable letters as they are
    /// dropped correctly. The word is restored when this count equals GetTotalWordLength.
    /// </summary>
    private int _restoredCharactersCounter = 0;

    /// <summary>
    /// A value of -1 means no tracked sound. OnSoundCompleteHandler matches completion ids against
    /// this field and _hiSoundID, and CleanUp resets both to -1.
    /// </summary>
    private int _wordSoundID = -1;

    private int _hiSoundID = -1;

    private SoundPlayer _soundPlayer;

    private const string DraggableTag = "Draggable";

    private const string NonDraggableTag = "NonDraggable";

    private const string CLICK_LETTER_MALE = "SO_SPELL_clickLetter_Male";

    private const string CLICK_LETTER_FEMALE = "SO_SPELL_clickLetter_Female";

    private BreakWordActionState _breakWordActionState;

    [SerializeField]
    [FormerlySerializedAs("characterToFollowLogic")]
    private CharacterToFollowLogic _characterToFollowLogic;

    /// <summary>
    /// The action ends only when both this flag and _wordAnimationFinished are true. Whichever one
    /// is set second calls ActionEnd through TryFinishAction.
    /// </summary>
    private bool _wordSoundFinished;

    private bool _wordAnimationFinished;

    private string currentLanguageStr;

    public CharacterToFollowLogic CharacterToFollowNotifier
    {
        get
        {
            return _characterToFollowLogic;
        }
    }

    public event Action<bool> OnWordRestored;

    /// <summary>
    /// Must run before StartActionImplementation. The language string is captured only here and is
    /// later used by InitializeWord to build the word path.
    /// </summary>
    public void Init(ConfirmAction confirmAction)
    {
        Init();
        _confirmAction = confirmAction;
        _characterToFollowLogic.Init();
        _soundPlayer = GetComponent<SoundPlayer>();
        currentLanguageStr = _confirmAction.CurrentLanguage.ToString();
    }

    /// <summary>
    /// Filled from the children of _charactersParent in sibling order once CreateWord has spawned
    /// the letters. BreakWord, StopBreakingAnimation and the drag handlers all iterate this list.
    /// </summary>
    private List<CharacterDragController> _charactersList;

    private void InitCharactersList()
    {
        int num = _charactersParent.childCount;
        _charactersList = new List<CharacterDragController>(num);
        for (int i = 0; i < num; i++)
        {
            Transform child = _charactersParent.GetChild(i);
            _charactersList.Add(child.GetComponent<CharacterDragController>());
        }
    }

    protected override void InterruptActionImplementation()
    {
    }

    /// <summary>
    /// Both card lookups use the same last tracked card id. CreateWord runs after 0.5 s and
    /// BreakWord after 1 s, so the whole word is shown briefly before it is thrown apart. BreakWord
    /// depends on the _charactersList that CreateWord builds, so these two delays must stay in this
    /// order.
    /// </summary>
    protected override void StartActionImplementation()
    {
        _breakWordActionState = BreakWordActionState.WaitingToBreakWord;
        string cardName = CardsManager.GetInstance().GetCardName(_confirmAction.GetLastTrackedCardId(), false);
        string cardType = CardsManager.GetInstance().GetCardType(_confirmAction.GetLastTrackedCardId()).ToString();
        InitializeWord(cardName, cardType);
        _wordSoundPlayer = _currentWord.GetSoundPlayer();
        // Each start adds one handler to the word's sound player. CleanUp removes it again.
        _wordSoundPlayer.OnSoundComplete += OnSoundCompleteHandler;
        Invoke("CreateWord", 0.5f);
        Invoke("BreakWord", 1f);
        _raycastCamera.GetComponent<Camera>().enabled = true;
        _orthoCamera.enabled = true;
        _backgroundImage.enabled = true;
        // Registering the camera lets drag input reach the letters. ActionEndImplementation
        // removes it, along with the other enabling done here.
        DPRaycaster.AddRaycastCamera(_raycastCamera);
        _confirmAction.LastTrackedTarget.DoOnStartConfirm(_confirmAction);
        // Only animal targets pass their head controller to the follow logic. These are also the
        // only targets that get a "Hi" sound once the word has been spoken.
        if (_confirmAction.LastTrackedTarget is AnimalTarget)
        {
            _characterToFollowLogic.SetAnimalHeadController(((AnimalTarget)_confirmAction.LastTrackedTarget).SpellingAnimalController.HeadController);
        }
        SpellingDifficultyManager.Instance.StartWithCard(_confirmAction.GetLastTrackedCardId());
    }

    protected override void ActionEndImplementation()
    {
        SpellingDifficultyManager.Instance.UnsubscribeToEvents();
        HouseController.Instance.EffectManager.StopSingleEffect(EffectsType.SpellFinish);
        _raycastCamera.GetComponent<Camera>().enabled = false;
        _orthoCamera.enabled = false;
        _backgroundImage.enabled = false;
        DPRaycaster.RemoveRaycastCamera(_raycastCamera);
        CleanUp();
    }

    /// <summary>
    /// Handles the confirm button. The first press while the word is broken hides the button, sends
    /// every draggable letter home and marks the word restored. A press after that ends the action
    /// at once. A press while still WaitingToBreakWord does nothing.
    /// </summary>
    public void TryFinishBreakWordAction()
    {
        switch (_breakWordActionState)
        {
            case BreakWordActionState.WordIsBroken:
                InGameUI.GetCurrentUI<InHouseUI>().SetConfirmButtonVisible(false);
                MakeCharacterToOriginalPosition();
                _breakWordActionState = BreakWordActionState.WordIsRestored;
                break;
            case BreakWordActionState.WordIsRestored:
                ActionEnd();
                break;
        }
    }

    /// <summary>
    /// Shrinks both parents to 0.6 when the first line has more than 8 characters or the second
    /// line has more than 7. For example, a 9-letter word gives a scale of 0.6 and a 6-letter word
    /// keeps 1. The slots sit 2 units along local z, apart from the letters.
    /// </summary>
    private void CalculateStartPositionAndScaleSize()
    {
        int length = _currentWord.wordStr.Length;
        int length2 = _currentWord.wordStr_2.Length;
        float num = 1f;
        if (length > 8 || length2 > 7)
        {
            num = 0.6f;
        }
        Vector3 localScale = new Vector3(num, num, 1f);
        _charactersParent.transform.localScale = localScale;
        _charactersBackgroundParent.transform.localScale = localScale;
        _charactersBackgroundParent.transform.localPosition = 2f * Vector3.forward;
    }

    /// <summary>
    /// Letters are scaled to 0.36 and placed line by line, with lines numbered from 1. Each letter
    /// fills its possible target list from _charactersBackgroundParent, so this loop has to run
    /// after every line's background slots exist.
    /// </summary>
    private void CreateWord()
    {
        _restoredCharactersCounter = 0;
        CalculateStartPositionAndScaleSize();
        Vector3 newLocalScale = Vector3.one * 0.36f;
        List<int> list = CreateDraggableIndexsList();
        for (int i = 1; i <= _currentWord.GetLinesNum(); i++)
        {
            Vector3 newVerticalPosition = GetNewVerticalPosition(i);
            CreateCharactersAndCharactersBackground(_currentWord.GetLine(i), i, list, newLocalScale, newVerticalPosition, _underlinedCharacters);
        }
        SpellingDifficultyManager.Instance.SubscribeToEvents(this, _charactersParent);
        InitCharactersList();
        int count = _charactersList.Count;
        for (int j = 0; j < count; j++)
        {
            _charactersList[j].FillPossibleTargetsList(_charactersBackgroundParent);
        }
    }

    /// <summary>
    /// Indices here run across the whole word, from 0 to GetTotalWordLength() - 1. The same index
    /// space is checked later against the per-line positions.
    /// </summary>
    private List<int> CreateDraggableIndexsList()
    {
        int totalWordLength = _currentWord.GetTotalWordLength();
        SpellingDifficultyManager.Instance.ReadSpellingDifficultyParams(out _numCharactersToRestore, out _underlinedCharacters);
        // Clamped so the random draw cannot ask for more distinct indices than the word holds
        // characters it may draw (dots, hashes and spaces are never drawn).
        int drawableLength = 0;
        for (int i = 0; i < totalWordLength; i++)
        {
            char c = _currentWord.GetCharByIndex(i);
            if (c != '.' && c != '#' && c != ' ')
            {
                drawableLength++;
            }
        }
        if (_numCharactersToRestore > drawableLength)
        {
            _numCharactersToRestore = drawableLength;
        }
        // The list is created with capacity equal to the restore count, and
        // FillDraggableIndexsList stops when Count reaches that capacity. With a count of 0, no
        // letter becomes draggable.
        List<int> list = new List<int>(_numCharactersToRestore);
        FillDraggableIndexsList(ref list, totalWordLength);
        return list;
    }

    /// <summary>
    /// Draws distinct random indices until the list reaches its capacity, which
    /// CreateDraggableIndexsList set to the restore count clamped to the eligible characters, so
    /// the loop ends.
    /// </summary>
    private void FillDraggableIndexsList(ref List<int> draggableIndexs, int wordLength)
    {
        while (draggableIndexs.Count < draggableIndexs.Capacity)
        {
            int num = UnityEngine.Random.Range(0, wordLength);
            char charByIndex = _currentWord.GetCharByIndex(num);
            bool flag = charByIndex != '.' && charByIndex != '#' && charByIndex != ' ';
            if (!draggableIndexs.Contains(num) && flag)
            {
                draggableIndexs.Add(num);
            }
        }
    }

    /// <summary>
    /// X positions are centred on the line: (i - length/2 + 0.5) * 0.8. For 3 characters this gives
    /// -0.8, 0 and 0.8; for 4 characters it gives -1.2, -0.4, 0.4 and 1.2. A space keeps its slot
    /// width but spawns nothing, and it is counted straight away as restored.
    /// </summary>
    private void CreateCharactersAndCharactersBackground(string str, int lineNum, List<int> draggableIndexs, Vector3 newLocalScale, Vector3 newVerticalPosition, bool underlinedCharacters)
    {
        for (int i = 0; i < str.Length; i++)
        {
            char c = str[i];
            if (c != ' ')
            {
                Vector3 vector = ((float)i - (float)str.Length / 2f + 0.5f) * 0.8f * Vector3.right;
                vector += newVerticalPosition;
                // The first line uses i as its index. Later lines are offset by the length of
                // wordStr so they match the indices drawn over the whole word.
                int num = (lineNum != 1) ? (_currentWord.wordStr.Length + i) : i;
                bool flag = draggableIndexs.Contains(num);
                CreateCharacter(c, vector, newLocalScale, flag);
                CreateCharacterBackground(c, vector, newLocalScale, flag, underlinedCharacters);
            }
            else
            {
                _restoredCharactersCounter++;
            }
        }
    }

    private Vector3 GetNewVerticalPosition(int lineIdx)
    {
        if (_currentWord.GetLinesNum() == 1)
        {
            return Vector3.zero;
        }
        if (lineIdx == 1)
        {
            return Vector3.up * 0.5f;
        }
        return Vector3.down * 0.7f;
    }

    /// <summary>
    /// The prefab path always uses the English folder. The object's name is set to the character,
    /// and ActionOnCharacterReleaseAtRightPositionHandler later upper-cases that name to build the
    /// letter's sound key. The tag set here is what BreakWord, StopBreakingAnimation,
    /// MakeCharacterToOriginalPosition and OnCompleteWordEffect check.
    /// </summary>
    private void CreateCharacter(char currentChar, Vector3 newLocalPosition, Vector3 newLocalScale, bool draggable)
    {
        string path = $"{"Spelling/CharacterPrefabs/English"}/{Word.GetPathForCharacter(currentChar)}";
        UnityEngine.Object original = ResourcesManager.Instance.Load(path, false);
        GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(original);
        gameObject.name = currentChar.ToString();
        gameObject.transform.parent = _charactersParent;
        gameObject.transform.localPosition = newLocalPosition;
        gameObject.transform.localScale = newLocalScale;
        gameObject.tag = ((!draggable) ? "NonDraggable" : "Draggable");
        CharacterDragController component = gameObject.GetComponent<CharacterDragController>();
        component.Init(_orthoCamera, _wordSoundPlayer, draggable);
        // Only draggable letters get drag and drop handlers and are registered with the follow
        // logic.
        if (draggable)
        {
            component.OnCharacterReleaseAtRightPosition += OnCharacterReleaseAtRightPositionHandler;
            component.OnCharacterReleaseAtWrongPosition += OnCharacterReleaseAtWrongPositionHandler;
            component.OnCharacterDragging += OnCharacterDraggingHandler;
            component.OnCharacterDragRelease += OnCharacterDragReleaseHandler;
            component.OnCharacterDragStart += OnCharacterDragStartHandler;
            component.OnCharacterPlayAnimation += OnCharacterPlayAnimationHandler;
        }
        else
        {
            // A fixed letter counts as placed immediately, with no sound. If no letter is
            // draggable, the counter can reach the total while the word is still being built, and
            // restoration then starts after 0.8 s.
            ActionOnCharacterReleaseAtRightPositionHandler(component, false);
            component.SetEyesInvisible();
        }
        if (draggable)
        {
            _characterToFollowLogic.RegisterCharacterDrag(component);
        }
        _characters.Add(component);
    }

    /// <summary>
    /// Slots for draggable letters get a BackgroundCharacterController bound to their character.
    /// Slots for fixed letters lose their BoxCollider2D, so only draggable letters' slots keep an
    /// enabled collider.
    /// </summary>
    private void CreateCharacterBackground(char currentChar, Vector3 newLocalPosition, Vector3 newLocalScale, bool draggable, bool underlinedCharacters)
    {
        GameObject original = Resources.Load("Spelling/CharacterBackgroundReference") as GameObject;
        GameObject gameObject = UnityEngine.Object.Instantiate(original);
        gameObject.name = currentChar.ToString();
        gameObject.transform.parent = _charactersBackgroundParent;
        gameObject.transform.localPosition = newLocalPosition;
        gameObject.transform.localScale = newLocalScale;
        if (draggable)
        {
            BackgroundCharacterController backgroundCharacterController = gameObject.AddComponent<BackgroundCharacterController>();
            backgroundCharacterController.Init(this, currentChar, _charactersParent, underlinedCharacters);
        }
        else
        {
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    /// <summary>
    /// Switches draggable letters from kinematic to dynamic with zero gravity, so after the random
    /// push they drift and slow under drag instead of falling. The jump sound plays once per
    /// draggable letter. Dragging is enabled 0.5 s later by StopBreakingAnimation.
    /// </summary>
    private void BreakWord()
    {
        foreach (CharacterDragController item in _charactersList)
        {
            if (item.CompareTag("Draggable"))
            {
                Rigidbody2D rigidBody = item.RigidBody;
                rigidBody.isKinematic = false;
                rigidBody.mass = _physicsParams.Mass;
                rigidBody.drag = _physicsParams.Drag;
                rigidBody.constraints = RigidbodyConstraints2D.None;
                rigidBody.interpolation = RigidbodyInterpolation2D.Interpolate;
                rigidBody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
                rigidBody.angularDrag = _physicsParams.AngularDrag;
                rigidBody.gravityScale = 0f;
                ApplyRandomTorqueAndForce(rigidBody);
                _soundPlayer.Play("SO_Spell@LettersJump");
            }
        }
        _breakWordActionState = BreakWordActionState.WordIsBroken;
        Invoke("StopBreakingAnimation", 0.5f);
    }

    /// <summary>
    /// The horizontal force is ±ForceX times a draw in [MinX, MaxX]. The vertical force is ForceY
    /// times a draw in [MinY, MaxY], with no sign flip, and both are multiplied by forceFactor.
    /// Torque is ±Torque times a draw in [MinRotation, MaxRotation] and is not scaled by
    /// forceFactor. With the defaults, draws of 3 and 2 give a force of (±3, 6), and a draw of 2
    /// gives a torque of ±2000.
    /// </summary>
    private void ApplyRandomTorqueAndForce(Rigidbody2D rb, float forceFactor = 1f)
    {
        float num = UnityEngine.Random.Range(_physicsParams.MinY, _physicsParams.MaxY) * forceFactor;
        float num2 = UnityEngine.Random.Range(_physicsParams.MinX, _physicsParams.MaxX) * forceFactor;
        float num3 = UnityEngine.Random.Range(_physicsParams.MinRotation, _physicsParams.MaxRotation);
        // Comparing a draw in [1, 2] with 1.5 picks each sign with roughly even odds.
        bool flag = UnityEngine.Random.Range(1f, 2f) > 1.5f;
        float num4 = (!flag) ? _physicsParams.ForceX : (0f - _physicsParams.ForceX);
        rb.AddForce(new Vector2(num4 * num2, _physicsParams.ForceY * num));
        bool flag2 = UnityEngine.Random.Range(1f, 2f) > 1.5f;
        float num5 = (!flag2) ? _physicsParams.Torque : (0f - _physicsParams.Torque);
        rb.AddTorque(num5 * num3);
    }

    /// <summary>
    /// Skipped if the confirm button has already restored the word within the 0.5 s delay, so
    /// restored letters do not become draggable again.
    /// </summary>
    private void StopBreakingAnimation()
    {
        if (_breakWordActionState != BreakWordActionState.WordIsRestored)
        {
            foreach (CharacterDragController item in _charactersList)
            {
                if (item.CompareTag("Draggable"))
                {
                    item.EnableIdleCharacterAnimation();
                    item.SetDraggable(true);
                }
            }
        }
    }

    /// <summary>
    /// Letters become kinematic, lose rotation freedom and rotate back to zero over 0.2 s while
    /// they move home. Restoration then starts with no delay and reports that the confirm button
    /// was hit. _restoredCharactersCounter is not changed on this path.
    /// </summary>
    private void MakeCharacterToOriginalPosition()
    {
        foreach (CharacterDragController item in _charactersList)
        {
            if (item.CompareTag("Draggable"))
            {
                item.SetDraggable(false);
                item.RigidBody.isKinematic = true;
                item.ResetCharacterAnimation(true);
                item.RigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
                item.MoveBackToOriginalPosition();
                item.transform.DOLocalRotate(Vector3.zero, 0.2f);
            }
        }
        StartCoroutine(TriggerWordIsRestored(0f, confirmButtonWasHit: true));
    }

    private void OnCharacterReleaseAtWrongPositionHandler(CharacterDragController character)
    {
        character.PlayWrongPositionAnimation(OnCompleteCharacterShakeEffect);
    }

    /// <summary>
    /// Called after the shake animation. It kills the letter's transform tweens and throws the
    /// letter again with three times the normal force.
    /// </summary>
    private void OnCompleteCharacterShakeEffect(CharacterDragController character)
    {
        character.transform.DOKill();
        ApplyRandomTorqueAndForce(character.RigidBody, 3f);
    }

    private void OnCharacterReleaseAtRightPositionHandler(CharacterDragController character)
    {
        ActionOnCharacterReleaseAtRightPositionHandler(character);
    }

    /// <summary>
    /// Moves the placed letter 1 unit along local z and counts it. The sound key is the upper-cased
    /// name plus "_Male" or "_Female". When the count reaches the total word length, restoration
    /// starts after 0.8 s and the confirm button is hidden, reporting that the confirm button was
    /// not hit.
    /// </summary>
    private void ActionOnCharacterReleaseAtRightPositionHandler(CharacterDragController character, bool playSounds = true)
    {
        character.transform.localPosition += Vector3.forward;
        _restoredCharactersCounter++;
        character.ResetCharacterAnimation(true);
        if (playSounds)
        {
            string text = character.name.ToUpper();
            text = ((!character.IsMale) ? (text + "_Female") : (text + "_Male"));
            character.PlayCharacterSound(text);
        }
        if (_restoredCharactersCounter == _currentWord.GetTotalWordLength())
        {
            StartCoroutine(TriggerWordIsRestored(0.8f, confirmButtonWasHit: false));
            InGameUI.GetCurrentUI<InHouseUI>().SetConfirmButtonVisible(false);
        }
    }

    /// <summary>
    /// Plays the word sound and effect, opens every letter's eyes and then sets the state to
    /// WordIsRestored. Subscribers receive true when the confirm button forced restoration and
    /// false when the player placed every letter.
    /// </summary>
    private IEnumerator TriggerWordIsRestored(float time, bool confirmButtonWasHit)
    {
        yield return new WaitForSeconds(time);
        PlayWordSoundAndEffect();
        OpenCharactersEyes();
        _breakWordActionState = BreakWordActionState.WordIsRestored;
        if (this.OnWordRestored != null)
        {
            this.OnWordRestored(confirmButtonWasHit);
        }
    }

    private void OpenCharactersEyes()
    {
        for (int i = 0; i < _characters.Count; i++)
        {
            _characters[i].OpenEyes();
        }
    }

    /// <summary>
    /// Each move of the dragged letter is passed to every letter so they can update their eye
    /// controllers.
    /// </summary>
    private void OnCharacterDraggingHandler(CharacterDragController draggingCharacter)
    {
        for (int i = 0; i < _charactersList.Count; i++)
        {
            _charactersList[i].UpdateEyeControllerPosition(draggingCharacter);
        }
    }

    private void OnCharacterDragReleaseHandler(CharacterDragController characterDrag)
    {
        for (int i = 0; i < _charactersList.Count; i++)
        {
            _charactersList[i].CharacterDragRelease();
        }
    }

    private void OnCharacterPlayAnimationHandler(CharacterDragController characterDrag)
    {
        _soundPlayer.Play("SO_Spell@LettersJump");
    }

    private void OnCharacterDragStartHandler(CharacterDragController characterDrag)
    {
        _soundPlayer.Play(characterDrag.IsMale ? "SO_SPELL_clickLetter_Male" : "SO_SPELL_clickLetter_Female");
    }

    /// <summary>
    /// A sound id of -1 is logged, and the sound is marked finished so the action can still end
    /// when the animation completes. The parent of the letters scales to 0.7, 1.6, 1.2, 1.6 and
    /// then 1.5, over 0.88 s in total, before OnCompleteWordEffect runs.
    /// </summary>
    private void PlayWordSoundAndEffect()
    {
        _wordSoundID = _wordSoundPlayer.Play(_currentWord.audioId);
        if (_wordSoundID == -1)
        {
            AR.Logger.LogError("sounds missing for word " + _currentWord.name + " id: " + _currentWord.audioId);
            _wordSoundFinished = true;
        }
        HouseController.Instance.EffectManager.PlaySingleEffect(EffectsType.SpellFinish, _particleTransform.position, Quaternion.identity, 0f, null);
        Transform parent = _charactersParent.parent;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(parent.DOScale(0.7f, 0.13f));
        sequence.Append(parent.DOScale(1.6f, 0.26f));
        sequence.Append(parent.DOScale(1.2f, 0.13f));
        sequence.Append(parent.DOScale(1.6f, 0.26f));
        sequence.Append(parent.DOScale(1.5f, 0.1f));
        sequence.OnComplete(OnCompleteWordEffect);
    }

    /// <summary>
    /// De-initialises the draggable letters and marks the animation finished. The action ends here
    /// only if the sound has already finished.
    /// </summary>
    private void OnCompleteWordEffect()
    {
        foreach (CharacterDragController item in _charactersList)
        {
            if (item.CompareTag("Draggable"))
            {
                item.DeInit();
            }
        }
        _wordAnimationFinished = true;
        TryFinishAction();
    }

    /// <summary>
    /// The word prefab is loaded from Spelling/Words/&lt;language&gt;/&lt;card type&gt;/&lt;card
    /// name&gt;. If nothing is found, only an error is logged and _currentWord stays as it was.
    /// </summary>
    private void InitializeWord(string cardName, string cardType)
    {
        string path = $"{"Spelling/Words"}/{currentLanguageStr}/{cardType}/{cardName}";
        UnityEngine.Object original = ResourcesManager.Instance.Load(path, logsEnabled: false);
        if (original == null)
        {
            AR.Logger.LogError("Word not found at " + path + " cardname " + cardName + " cardtype " + cardType);
        }
        else
        {
            _currentWord = ((GameObject)UnityEngine.Object.Instantiate(original)).GetComponent<Word>();
        }
    }

    /// <summary>
    /// When the word sound completes on an animal target, the "Hi" sound and animation follow, and
    /// only the end of "Hi" marks the sound finished. For other targets, the end of the word sound
    /// marks it finished directly.
    /// </summary>
    private void OnSoundCompleteHandler(int soundId)
    {
        if (soundId == _wordSoundID)
        {
            if (_confirmAction.LastTrackedTarget is AnimalTarget)
            {
                _hiSoundID = _wordSoundPlayer.Play("Hi");
                ((AnimalTarget)_confirmAction.LastTrackedTarget).PlayHiAnimation();
            }
            else
            {
                _wordSoundFinished = true;
                TryFinishAction();
            }
        }
        if (soundId == _hiSoundID)
        {
            _wordSoundFinished = true;
            TryFinishAction();
        }
    }

    private void TryFinishAction()
    {
        if (_wordAnimationFinished && _wordSoundFinished)
        {
            ActionEnd();
        }
    }

    /// <summary>
    /// Unsubscribes from the word sound player and resets the ids and flags so the next start
    /// begins clean. It then destroys the word instance, every letter and every background slot,
    /// and asks Unity to unload assets that are no longer referenced.
    /// </summary>
    private void CleanUp()
    {
        if (_wordSoundPlayer != null)
        {
            _wordSoundPlayer.OnSoundComplete -= OnSoundCompleteHandler;
            _wordSoundPlayer = null;
        }
        _wordSoundID = -1;
        _hiSoundID = -1;
        _wordSoundFinished = false;
        _wordAnimationFinished = false;
        UnityEngine.Object.Destroy(_currentWord.gameObject);
        foreach (CharacterDragController character in _characters)
        {
            character.KillTweens();
            UnityEngine.Object.Destroy(character.gameObject);
        }
        _characters.Clear();
        _charactersList.Clear();
        foreach (Transform item in _charactersBackgroundParent)
        {
            BackgroundCharacterController component = item.GetComponent<BackgroundCharacterController>();
            if (component != null)
            {
                component.UnsubscribeEvents();
            }
            UnityEngine.Object.Destroy(item.gameObject);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Tuning values read by BreakWord, for mass and drag, and by ApplyRandomTorqueAndForce, for
    /// the force, torque and random ranges. Each Min/Max pair is passed to Random.Range as its
    /// lower and upper bound.
    /// </summary>
    [Serializable]
    public class PhysicsParams
    {
        [SerializeField]
        [FormerlySerializedAs("mass")]
        public float Mass = 0.01f;

        [SerializeField]
        [FormerlySerializedAs("forceX")]
        public float ForceX = 1f;

        [SerializeField]
        [FormerlySerializedAs("forceY")]
        public float ForceY = 3f;

        [SerializeField]
        [FormerlySerializedAs("drag")]
        public float Drag = 0.01f;

        [SerializeField]
        [FormerlySerializedAs("torque")]
        public float Torque = 1000f;

        [SerializeField]
        [FormerlySerializedAs("angularDrag")]
        public float AngularDrag = 0.01f;

        [SerializeField]
        [FormerlySerializedAs("minX")]
        public float MinX = 1f;

        [SerializeField]
        [FormerlySerializedAs("maxX")]
        public float MaxX = 5f;

        [SerializeField]
        [FormerlySerializedAs("minY")]
        public float MinY = 1f;

        [SerializeField]
        [FormerlySerializedAs("maxY")]
        public float MaxY = 5f;

        [SerializeField]
        [FormerlySerializedAs("minRotation")]
        public float MinRotation = 1f;

        [SerializeField]
        [FormerlySerializedAs("maxRotation")]
        public float MaxRotation = 5f;
    }
}
