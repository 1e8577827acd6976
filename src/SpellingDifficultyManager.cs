/*
 * Keeps a difficulty level from 0 to 4 and a count of uses for each card, both in dictionaries on
 * one shared instance that is created on first access. StartWithCard must run first for each card.
 * It sets the current card and resets the wrong-drop count, and from the use count it decides
 * whether the level is frozen (fewer than two uses) or forced up (exactly two).
 * ReadSpellingDifficultyParams turns the stored level into a number of draggable characters and an
 * underline flag. SubscribeToEvents hooks the restore event and each child's wrong-release event.
 * A restore without the confirm button adjusts the level from the wrong count, then raises or
 * resets the use count.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpellingDifficultyManager
{
    private const int MaxDraggableCharacters = 5;
    private const int MinimumTimesToHideCharacters = 3;
    private int _wrongCounter;
    private CardId _currentCardId;
    private bool _freezeDifficultyLevel;
    private bool _forceDifficultyLevelIncrease;
    private BreakWordAction _breakWordAction;
    private Transform _characterParents;
    public Dictionary<CardId, int> UsedCardsCounter;
    public Dictionary<CardId, int> DifficultyPerCard;
    private static SpellingDifficultyManager _instance;

    private void SetCurrentCardCounter(int previousDifficultyLevel)
    {
        // Four or more wrong drops count as a failure. If the level is not frozen and was below 3
        // before the update, the use count drops to 0, so the card starts frozen next time.
        // Otherwise one more use is recorded.
        var isFailState = _wrongCounter >= 4;
        if (isFailState && !_freezeDifficultyLevel && previousDifficultyLevel < 3)
        {
	        ResetCurrentCardTimesCounter();
        }
        else
        {
	        RegisterCurrentCardAsUsed();
        }
    }

    private void RegisterCurrentCardAsUsed()
    {
        if (UsedCardsCounter == null)
        {
            UsedCardsCounter = new Dictionary<CardId, int>();
        }

        if (UsedCardsCounter.ContainsKey(_currentCardId))
        {
            UsedCardsCounter[_currentCardId]++;
        }
        else
        {
            UsedCardsCounter.Add(_currentCardId, 1);
        }
    }

    private void ResetCurrentCardTimesCounter()
    {
        if (UsedCardsCounter == null)
        {
            UsedCardsCounter = new Dictionary<CardId, int>();
        }

        if (UsedCardsCounter.ContainsKey(_currentCardId))
        {
            UsedCardsCounter[_currentCardId] = 0;
        }
        else
        {
            UsedCardsCounter.Add(_currentCardId, 0);
        }
    }

    private int GetNumberTimesCurrentCardIsUsed()
    {
        // A missing dictionary and an unknown card both read as 0 uses.
        return UsedCardsCounter == null || !UsedCardsCounter.ContainsKey(_currentCardId)
            ? 0
            : UsedCardsCounter[_currentCardId];
    }

    private int GetCurrentCardDifficulty()
    {
        // An unseen card reads as level 0, which gives five draggable characters and no underline.
        return DifficultyPerCard == null || !DifficultyPerCard.ContainsKey(_currentCardId)
            ? 0
            : DifficultyPerCard[_currentCardId];
    }

    private void TryUpdateCurrentCardDifficulty(int currentDifficultyLevel)
    {
        // A frozen card keeps its stored level. The ref parameter only changes the local copy, and
        // the result is stored through SetCurrentCardDifficulty.
        if (!_freezeDifficultyLevel)
        {
	        UpdateDifficultyLevel(ref currentDifficultyLevel);
            SetCurrentCardDifficulty(currentDifficultyLevel);
        }
    }

    private void SetCurrentCardDifficulty(int difficultyLevel)
    {
        if (DifficultyPerCard == null)
        {
            DifficultyPerCard = new Dictionary<CardId, int>();
        }

        DifficultyPerCard[_currentCardId] = difficultyLevel;
    }

    public static SpellingDifficultyManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SpellingDifficultyManager();
            }

            return _instance;
        }
    }

    public void StartWithCard(CardId currentCardId)
    {
        _currentCardId = currentCardId;
        int timesItUsed = GetNumberTimesCurrentCardIsUsed();
        // Uses 0 and 1 freeze the level, use 2 forces an increase whatever the mistakes, and 3 or
        // more let the wrong count decide.
        _freezeDifficultyLevel = timesItUsed < 2;
        _forceDifficultyLevelIncrease = timesItUsed == 2;
        _wrongCounter = 0;
    }

    public void ReadSpellingDifficultyParams(out int numDraggableItems, out bool underlinedCharacters)
    {
        int difficultyLevel = GetCurrentCardDifficulty();
        numDraggableItems = GetNumDraggableItems(difficultyLevel);
        underlinedCharacters = CheckNeedUnderlinedCharacters();
    }

    private static int GetNumDraggableItems(int difficultyLevel)
    {
        int numDraggableChars = 0;
        switch (difficultyLevel)
        {
            // Level 0 gives 5, the same as level 4, and levels 1 to 3 give 2, 3 and 4. A stored
            // value outside 0 to 4 gives 0.
            case 0: numDraggableChars = 5; break;
            case 1: numDraggableChars = 2; break;
            case 2: numDraggableChars = 3; break;
            case 3: numDraggableChars = 4; break;
            case 4: numDraggableChars = 5; break;
        }

        return numDraggableChars;
    }

    private bool CheckNeedUnderlinedCharacters()
    {
        // Every level except 0 turns on underlining.
        return GetCurrentCardDifficulty() != 0;
    }
    
    public void SubscribeToEvents(
	    BreakWordAction breakWordAction,
	    Transform characterParents)
    {
	    _breakWordAction = breakWordAction;
	    _characterParents = characterParents;
	    SubscribeToOnWordRestoredEvent();
	    SubscribeToCharacterNotificationEvents();
    }

    public void UnsubscribeToEvents()
    {
        UnSubscribeToOnWordRestoredEvent();
    }

    private void SubscribeToOnWordRestoredEvent()
    {
        _breakWordAction.OnWordRestored += OnWordRestoredHandler;
    }

    private void UnSubscribeToOnWordRestoredEvent()
    {
        _breakWordAction.OnWordRestored -= OnWordRestoredHandler;
    }

    private void OnWordRestoredHandler(bool confirmButtonWasHit)
    {
        int difficultyLevel = GetCurrentCardDifficulty();
        // A restore through the confirm button leaves both the level and the use count unchanged.
        if (confirmButtonWasHit == false)
        {
	        // Taken before the update, so SetCurrentCardCounter judges failure against the level
	        // the word was played at.
	        int previousDifficultyLevel = difficultyLevel;
            TryUpdateCurrentCardDifficulty(difficultyLevel);
            SetCurrentCardCounter(previousDifficultyLevel);
        }
    }

    private void SubscribeToCharacterNotificationEvents()
    {
	    // Every direct child must carry a CharacterDragController, because the result is used
	    // without a null check.
	    for (var i = 0; i < _characterParents.childCount; i++)
	    {
		    var characterDragController = _characterParents.GetChild(i).GetComponent<CharacterDragController>();
		    characterDragController.OnCharacterReleaseAtWrongPosition += OnCharacterReleaseAtWrongPositionHandler;
	    }
    }
    
    private void UpdateDifficultyLevel(ref int currentDifficultyLevel)
    {
        // Trace from level 2: no wrong drops, or a forced increase, gives 3. Exactly 3 wrong drops
        // give 1, and 4 or more give 0. One or two wrong drops leave it at 2.
        if (_wrongCounter == 0 || _forceDifficultyLevelIncrease)
        {
            currentDifficultyLevel++;
        }
        else if (_wrongCounter == MinimumTimesToHideCharacters)
        {
            currentDifficultyLevel--;
        }
        else if (_wrongCounter >= MinimumTimesToHideCharacters + 1)
        {
            currentDifficultyLevel -= 2;
        }
        // The clamp keeps the level in 0 to 4, so level 4 with no mistakes stays 4 and level 1
        // with many mistakes stops at 0.
        currentDifficultyLevel = Mathf.Clamp(currentDifficultyLevel, 0, 4);
    }

    private void OnCharacterReleaseAtWrongPositionHandler(CharacterDragController character)
    {
	    // Counts every release at a wrong position since the last StartWithCard reset the count.
	    _wrongCounter++;
    }
}
