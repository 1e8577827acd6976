/*
 * Points a head at whichever character is being dragged. Each drag start adds the character to a
 * list and switches following to the newest one, and a drag-move handler on just the followed
 * character moves a dummy object the head tracks. When the followed character is released, the
 * earliest character still in the list takes over, or else the head returns to following the
 * camera. RegisterCharacterDrag must be called for each character and a head controller set, or
 * nothing is followed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class CharacterToFollowLogic {
    private CharacterDragController _currentCharacter;
    private HouseDraggedObjectTracker _houseDraggedObjectTracker;
    [SerializeField]
    [FormerlySerializedAs("dummy")]
    private GameObject _dummy;
    /// <summary>
    /// Kept in drag-start order; a character that starts twice without a release appears twice, and
    /// Remove takes out one copy.
    /// </summary>
    private List<CharacterDragController> _charactersBeingDragged = new List<CharacterDragController>();
    private HeadController _headController;
    
    public void RegisterCharacterDrag(CharacterDragController characterDragController) {
        characterDragController.OnCharacterDragStart += HandleOnCharacterStartDrag;
        // Every release is heard, so a character let go while another is followed leaves the list.
        characterDragController.OnCharacterDragRelease += HandleOnCharacterStopDrag;
    }

    public void Init() {
        _charactersBeingDragged = new List<CharacterDragController>();
    }

    public void SetAnimalHeadController(HeadController headController) {
        _headController = headController;
    }

    public void OpenCharactersEyes() {
    }

    private void HandleOnCharacterStartDrag(CharacterDragController character) {
        _charactersBeingDragged.Add(character);
        // Unsubscribing the old character first means only one character moves the dummy at a
        // time; if the same character starts again, it ends up subscribed once.
        if(_currentCharacter != null) {
            UnlistenToCurrentCharacter();
        }

        OnNewObjectToFollow(character);
    }

    private void HandleOnCharacterDragging(CharacterDragController character) {
        Vector3 screenPosition = character.GetScreenPosition();
        // Turns the character's screen point into a world point 4 units beyond the main camera's
        // near plane, so the dummy sits at a fixed depth in front of that camera.
        Vector3 newPos = new Vector3(screenPosition.x, screenPosition.y, Camera.main.nearClipPlane + 4f);
        Vector3 positionOnWorld = Camera.main.ScreenToWorldPoint(newPos);
        _dummy.transform.position = positionOnWorld;
    }

    /// <summary>
    /// Does nothing without a head controller, so the list is left unchanged then. A character
    /// that is not the followed one only leaves the list.
    /// </summary>
    private void HandleOnCharacterStopDrag(CharacterDragController character) {
        if(_headController != null) {
            _charactersBeingDragged.Remove(character);
            if(character != _currentCharacter) {
                return;
            }
            UnlistenToCurrentCharacter();
            _currentCharacter = null;

            CharacterDragController characterDragController = GetFirstObjectDragged();
            if(characterDragController != null) {
                OnNewObjectToFollow(characterDragController);
            }
            else {
                _headController.FollowCamera();
            }
        }
    }

    private void OnNewObjectToFollow(CharacterDragController character) {
        // Without a head controller nothing is followed, and _currentCharacter stays null.
        if(_headController != null) {
            _currentCharacter = character;
            ListenToCharacter(_currentCharacter);
            _headController.FollowTarget(_dummy.transform);
        }
    }

    private CharacterDragController GetFirstObjectDragged() {
        if(_charactersBeingDragged.Count > 0) {
           return _charactersBeingDragged[0];
        }

        return null;
    }

    private void ListenToCharacter(CharacterDragController character) {
        character.OnCharacterDragging += HandleOnCharacterDragging;
    }

    private void UnlistenToCurrentCharacter() {
        _currentCharacter.OnCharacterDragging -= HandleOnCharacterDragging;
    }
}
