/*
 * Drives one draggable character in a matching game. A drag helper component reports drag start,
 * move and stop, and the controller raycasts against the "CharacterBackground" layer to find
 * background slots under the character. A slot matches when its object name equals the
 * character's, ignoring case. A correct drop snaps the character onto the slot and locks it there;
 * a wrong drop highlights the slots it would fit and raises events for other classes. Between
 * drags, a DOTween squash loop plus a physics impulse make the character hop about, while a nested
 * eyes class blinks, smiles and tracks dragged characters. Init must run first, since it caches
 * the transform and wires the drag events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AR;
using DG.Tweening;
using ZenvoRix;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

public class CharacterDragController : MonoBehaviour {
    /// <summary>
    /// The state only gates the idle loop: on release the loop restarts only while Idle, a wrong
    /// drop sets Jumping for 2.5 s, and locking sets Restored.
    /// </summary>
    private enum CharacterState {
        Idle,
        [UsedImplicitly]
        Dragging,
        Jumping,
        Restored
    }

    [FormerlySerializedAs("eyesController")]
    [SerializeField]
    private EyesController _eyesController;

    private const float CharacterFreezeTime = 6f;
    [FormerlySerializedAs("rb")]
    public Rigidbody2D RigidBody;
    [FormerlySerializedAs("rotationSpeed")]
    [SerializeField]
    private float _rotationSpeed = 2f;
    private DPDrag2d drag2D;
    /// <summary>
    /// Sign applied to each hop impulse. It starts at 1 and is negated whenever the character
    /// collides with an object whose name contains "Collider", so later hops push the other way.
    /// </summary>
    private int _flag = 1;
    private Vector3 _originalPosition;
    private Quaternion _originalRotation;
    private Vector3 _originalScale;
    private SoundPlayer _soundPlayer;
    private DPDragOnPlane _dragOnPlane;
    private Sequence _characterIdleAnimaiton;
    /// <summary>
    /// Scale captured at the end of Init; every idle squash is relative to it, and resets return to
    /// it.
    /// </summary>
    private Vector3 _startLocalScale;
    private Camera _orthoCamera;
    /// <summary>
    /// Chosen anew at each drag start, with even odds.
    /// </summary>
    private bool _isMale;
    
    public bool IsMale {
        get { return _isMale; }
    }
    
    public Action<CharacterDragController> OnCharacterReleaseAtRightPosition;
    public Action<CharacterDragController> OnCharacterReleaseAtWrongPosition;

    public Action<CharacterDragController> OnCharacterDragging;
    public Action<CharacterDragController> OnCharacterDragRelease;
    public Action<CharacterDragController> OnCharacterDragStart;
    public Action<CharacterDragController> OnCharacterPlayAnimation;
    
    private CharacterState _currentState;
    private Transform cacheTransform;
    private bool _dragDisabled;
    /// <summary>
    /// Slot that got the last "start dragging on it" call, kept so it can be told when the
    /// character leaves it or is released.
    /// </summary>
    private BackgroundCharacterController _lastHitBackgroundCharacter;
    private Sequence _wrongPositionSequence;
    /// <summary>
    /// Slots whose names match this character, built by FillPossibleTargetsList and highlighted
    /// after a wrong drop; SetDraggable(false) clears it, so it must be filled before then.
    /// </summary>
    private List<BackgroundCharacterController> _possibleTargets;

    /// <summary>
    /// Caches the transform, camera and sound player, and records the start local position for
    /// MoveBackToOriginalPosition. A draggable character subscribes to the drag helper's three
    /// events; a fixed one destroys its raycast receiver, drag helper, body and box collider so it
    /// can't be picked up. The eyes start blinking here.
    /// </summary>
    public void Init(Camera aCamera, SoundPlayer soundPlayer, bool draggable) {
        cacheTransform = transform;
        _orthoCamera = aCamera;
        _soundPlayer = soundPlayer;
        _soundPlayer.Initialize();
        _originalPosition = cacheTransform.localPosition;

        _dragDisabled = !draggable;
        RigidBody = GetComponent<Rigidbody2D>();
        drag2D = GetComponent<DPDrag2d>();
        if (draggable) {
            drag2D.OnDragStart += OnDragStartHandler;
            drag2D.OnDragging += OnDraggingHandler;
            drag2D.OnDragStop += OnDragStopHandler;
            drag2D.Init(null);
        }
        else {
            Destroy(GetComponent<DPRaycastReceiver>());
            Destroy(drag2D);
            Destroy(RigidBody);
            Destroy(GetComponent<BoxCollider2D>());
        }

        _eyesController.Init(this);
        _startLocalScale = cacheTransform.localScale;
    }

    public void EnableIdleCharacterAnimation(){
        // Range(0, 100) yields 0 to 99, so 78 of the 100 values start the idle loop one second
        // later, and the other 22 leave the character still.
        int rand = UnityEngine.Random.Range(0, 100);
        if (rand < 78) {
            Invoke("IdleCharacterAnimation", 1f);
        }
    }

    /// <summary>
    /// Only stops the idle loop, every tween on the transform and the eye tweens, through
    /// KillTweens.
    /// </summary>
    public void OpenEyes() {
        KillTweens();
    }
    
    public void DeInit() {
        _eyesController.DeInit();
    }

    public void SetDraggable(bool draggable) {
        // Returns early when already in the requested state, so repeated calls don't reset physics
        // or state.
        if(_dragDisabled == !draggable) {
            return;
        }

        _dragDisabled = !draggable;
        drag2D.SetEnabled(draggable);
        RigidBody.isKinematic = !draggable;
        // Enabling puts the object on the "Character" layer and lifts all body constraints.
        // Disabling moves it to "Default", stops its motion and marks it Restored, which keeps a
        // release from restarting the idle loop.
        if (draggable) {
            gameObject.layer = LayerMask.NameToLayer("Character");
            RigidBody.constraints = 0;
        }
        else {
            gameObject.layer = LayerMask.NameToLayer("Default");
            RigidBody.velocity = Vector2.zero;
            RigidBody.angularVelocity = 0f;
            _possibleTargets.Clear();
            RigidBody.constraints = RigidbodyConstraints2D.FreezePosition;
            RigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            _currentState = CharacterState.Restored;
        }
    }

    public void SetEyesInvisible() {
        // Hides whatever is the transform's first child, so hierarchy order decides what
        // disappears.
        cacheTransform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Lets this character's eyes follow another character being dragged; it is ignored once this
    /// character is locked.
    /// </summary>
    public void UpdateEyeControllerPosition(CharacterDragController draggingCharacter) {
        if(_dragDisabled) {
            return;
        }

        _eyesController.DraggingFollow(draggingCharacter.transform.position);
    }

    public void CharacterDragRelease() {
        if(_dragDisabled) {
            return;
        }

        _eyesController.DragRelease();
    }

    private void OnDragStartHandler(DPDrag2d drag) {
        // Straightens the character over 0.2 s and freezes body rotation so it stays upright while
        // held; the idle loop is paused so its squash doesn't fight the drag.
        cacheTransform.DOLocalRotate(Vector3.zero, 0.2f);
        RigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
        PauseCharacterAnimation();
        _isMale = UnityEngine.Random.Range(0, 10) > 4;
        
        if(OnCharacterDragStart != null) {
            OnCharacterDragStart(this);
        }
    }

    private void OnDraggingHandler(DPDrag2d drag) {
        // Eases rotation toward upright each frame by deltaTime times _rotationSpeed: at 60 fps
        // with speed 2, t is about 0.033, so each frame removes roughly 3% of the remaining tilt.
        if(Mathf.Abs(cacheTransform.rotation.eulerAngles.z) > 0.01f) {
            cacheTransform.rotation = Quaternion.Lerp(cacheTransform.rotation, Quaternion.identity, Time.deltaTime * _rotationSpeed);
        }
        
        if(OnCharacterDragging != null) {
            OnCharacterDragging(this);
        }
        
        CheckMatchWhenDragging();
    }

    private void CheckMatchWhenDragging() {
        // Tells slots when the character enters or leaves them. A different hit, or a hit without
        // the component, first sends a stop to the previous slot. The current slot gets a start
        // call on every drag frame it stays under the character. When the ray hits nothing, the
        // previous slot is kept and gets no stop call.
        RaycastHit2D hit = RayCastOnCharacterPosition();
        if(hit.transform != null) {
            BackgroundCharacterController hitBackgroundCharacter = GetHitBackgroundCharacter(hit);
            if(_lastHitBackgroundCharacter != null && _lastHitBackgroundCharacter != hitBackgroundCharacter) {
                _lastHitBackgroundCharacter.OnStopDraggingCharacterOnIt();
                _lastHitBackgroundCharacter = null;
            }
            if(hitBackgroundCharacter != null) {
                hitBackgroundCharacter.OnStartDraggingCharacterOnIt();
                _lastHitBackgroundCharacter = hitBackgroundCharacter;
            }
        }
    }

    private void OnDragStopHandler(DPDrag2d drag) {
        if(_dragDisabled) {
            return;
        }

        // Hover feedback ends before the drop is judged, whether or not the drop matches.
        if (_lastHitBackgroundCharacter)
        {
            _lastHitBackgroundCharacter.OnStopDraggingCharacterOnIt();
        }

        RaycastHit2D[] hitResults = RayCastAllOnCharacterPosition();
        if(hitResults != null) {
            // Only a slot whose object name equals this character's, ignoring case, counts as a
            // match, even if other slots lie under the drop point.
            BackgroundCharacterController backgroundCharacter = CheckMatchWithBackgroundCharacter(hitResults);
            if(backgroundCharacter != null) {
                backgroundCharacter.OnCharacterMatchEvent();
                // Locking turns the body kinematic and zeroes its motion before the snap below.
                SetDraggable(false);
                cacheTransform.DOLocalRotate(Vector3.zero, 0.1f, RotateMode.Fast);
                Vector3 targetLocalPosition = backgroundCharacter.transform.localPosition;
                // The slot's local position is copied as is, 0.05 lower on z, so the two line up
                // only if they share a parent space.
                cacheTransform.localPosition = new Vector3(targetLocalPosition.x, targetLocalPosition.y, targetLocalPosition.z - 0.05f);
                _eyesController.PlayAnimation(EyesController.EyeAnimations.Smile);
                if(OnCharacterReleaseAtRightPosition != null) {
                    OnCharacterReleaseAtRightPosition(this);
                }
            }
            else {
                // A wrong drop needs at least one slot hit. Dropping on empty space raises no
                // event and keeps the state, but the scared eyes still play.
                if(hitResults.Length > 0) {
                    _currentState = CharacterState.Jumping;
                    // For 2.5 s the state stays Jumping and matching slots are highlighted;
                    // SetIdleState then ends the highlights.
                    Invoke("SetIdleState", 2.5f);

                    for (int i = 0; i < _possibleTargets.Count; i++)
                    {
                        _possibleTargets[i].TryStartHighlight();
                    }

                    if(OnCharacterReleaseAtWrongPosition != null) {       
                        OnCharacterReleaseAtWrongPosition(this);
                    }
                }
                _eyesController.PlayAnimation(EyesController.EyeAnimations.Scare);
            }
        }

        // Only an Idle character resumes the idle loop here; a locked one is Restored and a wrong
        // drop leaves it Jumping, so neither restarts it.
        if(_currentState == CharacterState.Idle) {
            IdleCharacterAnimation();
        }
        
        if(OnCharacterDragRelease != null)
        {
            OnCharacterDragRelease(this);
        }
    }

    /// <summary>
    /// Ends the window opened by a wrong drop; it does not restart the idle loop itself.
    /// </summary>
    private void SetIdleState() {
        _currentState = CharacterState.Idle;

        for (int i = 0; i < _possibleTargets.Count; i++)
        {
            _possibleTargets[i].TryStopHighlight();
        }
    }

    private RaycastHit2D RayCastOnCharacterPosition() {
        Ray ray = new Ray(cacheTransform.position, Vector3.forward);
        // The mask 1 << layer index limits the 100-unit cast, which starts at the character's
        // world position, to the "CharacterBackground" layer. RaycastAll below uses the same
        // settings but returns every hit.
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 100f, 1 << LayerMask.NameToLayer("CharacterBackground"));
        return hit;
    }

    private RaycastHit2D[] RayCastAllOnCharacterPosition()
    {
        Ray ray = new Ray(cacheTransform.position, Vector3.forward);
        RaycastHit2D[] hit = Physics2D.RaycastAll(ray.origin, ray.direction, 100f, 1 << LayerMask.NameToLayer("CharacterBackground"));
        return hit;
    }

    private BackgroundCharacterController GetHitBackgroundCharacter(RaycastHit2D hit) {
        return hit.transform.GetComponent<BackgroundCharacterController>();
    }

    /// <summary>
    /// Returns the component of the first hit whose name matches; that object may lack the
    /// component, which gives null.
    /// </summary>
    private BackgroundCharacterController CheckMatchWithBackgroundCharacter(RaycastHit2D[] hit) {
        for (int i = 0; i < hit.Length; i++) {
            if (EqualTransformName(hit[i].transform, cacheTransform)) {
                return hit[i].transform.GetComponent<BackgroundCharacterController>();    
            }
        }

        return null;
    }

    private bool CheckMatchWithBackgroundCharacterName(BackgroundCharacterController backgroundCharacter) {
        return EqualTransformName(backgroundCharacter.transform, cacheTransform);
    }

    private bool EqualTransformName(Transform t1, Transform t2) {
        // Case-insensitive name comparison: "Cat" and "cat" match.
        return string.Compare(t1.name, t2.name, true) == 0;
    }

    /// <summary>
    /// Locks the character, then resets its rotation and restores the local position recorded in
    /// Init.
    /// </summary>
    public void MoveBackToOriginalPosition() {
        SetDraggable(false);
        cacheTransform.localEulerAngles = Vector3.zero;
        cacheTransform.localPosition = _originalPosition;
    }

    public void PlayCharacterSound(string soundInfoId) {
        _soundPlayer.Play(soundInfoId);
    }

    /// <summary>
    /// Builds one cycle fresh each time. It squashes to 110% width and 80% height over 0.4 s and
    /// holds for 0.05 s. It then returns to full size over 0.4 s while turning by a random -15 to
    /// 15 degrees, followed by a 0.04 s tail, about 1.29 s in all. AddForceToMove is the
    /// step-complete callback, and completion calls this method again, so the loop runs until it is
    /// killed.
    /// </summary>
    private void IdleCharacterAnimation() {
        if(OnCharacterPlayAnimation != null) {
            OnCharacterPlayAnimation(this);
        }

        // The previous sequence, paused by a drag, is killed rather than left in the tween engine.
        _characterIdleAnimaiton.Kill(false);
        _characterIdleAnimaiton = DOTween.Sequence();
        _characterIdleAnimaiton.Append(cacheTransform.DOScaleX(1.1f * _startLocalScale.x, 0.4f));
        _characterIdleAnimaiton.Join(cacheTransform.DOScaleY(0.8f * _startLocalScale.y, 0.4f));
        _characterIdleAnimaiton.Append(cacheTransform.DOScaleX(1.1f * _startLocalScale.x, 0.05f));
        _characterIdleAnimaiton.OnStepComplete(AddForceToMove);
        _characterIdleAnimaiton.Append(cacheTransform.DOScaleX(1f * _startLocalScale.x, 0.4f));
        _characterIdleAnimaiton.Join(cacheTransform.DOScaleY(1f * _startLocalScale.y, 0.4f));
        _characterIdleAnimaiton.Join(cacheTransform.DOLocalRotate(new Vector3(0, 0, UnityEngine.Random.Range(-15.0f, 15.0f)), 0.4f, RotateMode.LocalAxisAdd));
        _characterIdleAnimaiton.Append(cacheTransform.DOScaleX(_startLocalScale.x, 0.04f));
        // 14 of the 100 values append a 6 s tween to the scale it already has, acting as a pause
        // before the next cycle.
        int rand = UnityEngine.Random.Range(0, 100);
        if (rand < 14) {
            _characterIdleAnimaiton.Append(cacheTransform.DOScaleX(_startLocalScale.x, 6f));
        }
        _characterIdleAnimaiton.OnComplete(IdleCharacterAnimation);
    }

    public void PlayWrongPositionAnimation(Action<CharacterDragController> callback) {
        // Jiggles the character sideways 6 to 9 times, since Random.Range excludes its int max.
        // Each 0.05 s step goes to 0.1 units left or right of the start, beginning with left, so 7
        // steps take 0.35 s. The callback receives this character when the sequence completes.
        Vector3 originalPosition = cacheTransform.localPosition;
        _wrongPositionSequence = DOTween.Sequence();
        bool op = true;
        int count = UnityEngine.Random.Range(6, 10);
        for (int i = 0; i < count; i++) {
            op = !op;
            Vector3 moveMod = !op ? Vector3.left : Vector3.right;
            Vector3 move = 0.1f * moveMod + originalPosition;
            _wrongPositionSequence.Append(cacheTransform.DOLocalMove(move, 0.05f));
        }

        _wrongPositionSequence.OnComplete(() => callback(this));
    }

    private void PauseCharacterAnimation() {
        // Pauses the idle sequence and appends 0.1 s tweens back to the start scale.
        _characterIdleAnimaiton.Pause();
        _characterIdleAnimaiton.Append(cacheTransform.DOScaleX(_startLocalScale.x, 0.1f));
        _characterIdleAnimaiton.Join(cacheTransform.DOScaleY(_startLocalScale.y, 0.1f));
    }

    /// <summary>
    /// Kills the wrong-position and idle sequences and cancels a pending delayed idle start; with
    /// true, the scale snaps back to the start scale at once.
    /// </summary>
    public void ResetCharacterAnimation(bool setOriginalScaleImmediatelly = false) {
        _wrongPositionSequence.Kill(false);
        _characterIdleAnimaiton.Kill(false);
        CancelInvoke("IdleCharacterAnimation");
        if(setOriginalScaleImmediatelly) {
            cacheTransform.localScale = _startLocalScale;
        }
        else {
            _characterIdleAnimaiton.Append(cacheTransform.DOScaleX(_startLocalScale.x, 0.1f));
            _characterIdleAnimaiton.Join(cacheTransform.DOScaleY(_startLocalScale.y, 0.1f));
        }
    }

    public void KillTweens() {
        _characterIdleAnimaiton.Kill(false);
        // DOKill removes every tween on this transform, including rotations started outside the
        // idle sequence; eye tweens are killed and eye scales reset to one.
        cacheTransform.DOKill(false);
        _eyesController.KillTweens();
    }

    private void AddForceToMove() {
        // The impulse is 0.03 times the local up direction, signed by _flag: when upright, up is
        // (0,1), giving (0, 0.03).
        Vector2 force = new Vector2(cacheTransform.up.x * 0.03f, cacheTransform.up.y * 0.03f); 
        RigidBody.AddForce(_flag * force, ForceMode2D.Impulse);
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.name.Contains("Collider")) {
            _flag = -_flag;
        }
    }

    public Vector3 GetScreenPosition() {
        // Uses the camera passed to Init, not Camera.main.
        return _orthoCamera.WorldToScreenPoint(cacheTransform.position);
    }

    public void FillPossibleTargetsList(Transform backgroundCharacterParents) {
        // Keeps only children whose names match this character's and that carry the component; the
        // child count serves as the capacity, an upper bound.
        _possibleTargets = new List<BackgroundCharacterController>(backgroundCharacterParents.childCount);

        for(int i = 0; i < backgroundCharacterParents.childCount; i++) {
            Transform childTransform = backgroundCharacterParents.GetChild(i);
            if(!EqualTransformName(childTransform, cacheTransform)) {
                continue;
            }

            BackgroundCharacterController backgroundCharacter = childTransform.GetComponent<BackgroundCharacterController>();
            if(backgroundCharacter == null) {
                continue;
            }

            _possibleTargets.Add(backgroundCharacter);
        }
    }

	[Serializable]
    public class EyesController {
        public enum EyeAnimations {
            Smile,
            Scare,
            Blink,
        }
        
        private CharacterDragController _characterController;
		private Coroutine _blinkingAnimationCoroutine;
        /// <summary>
        /// Set when blinking was stopped; consumed by OnAnimationComplete.
        /// </summary>
        private bool _restartBlinkingAnimationFlag = false;
        /// <summary>
        /// This flag and _isSmiling both block drag-following: this one while a blink or smile
        /// runs, _isSmiling from a smile until the next blink.
        /// </summary>
        private bool _isAnimationPlaying = false;
        private bool _isSmiling = false;
		[FormerlySerializedAs("leftEye")]
		[SerializeField]
        private EyeController _leftEye;
		[FormerlySerializedAs("rightEye")]
		[SerializeField]
        private EyeController _rightEye;
        private Sequence _eyeSmile;

        public void Init(CharacterDragController characterController) {
            _characterController = characterController;
            _blinkingAnimationCoroutine = characterController.StartCoroutine(BlinkingAnimationCoroutine());
        }

        public void DeInit() {
            _characterController.StopCoroutine(_blinkingAnimationCoroutine);
        }

        public void PlayAnimation(EyeAnimations eyeAnimation) {
            switch(eyeAnimation) {
                case EyeAnimations.Blink:
                {
                    _isSmiling = false;
                    PlayBlinkAnimation(_leftEye);
                    // The right eye is optional; the left eye is assumed present.
                    if(_rightEye != null) {
                        PlayBlinkAnimation(_rightEye);
                    }
                    break;
                }
                case EyeAnimations.Smile:
                {
                    _isSmiling = true;
                    PlaySmileAnimation(_leftEye);
                    // Blinking stops during the smile because a blink kills the eye's current
                    // sequence; the flag below restarts it once a smile sequence completes.
                    _characterController.StopCoroutine(_blinkingAnimationCoroutine);
                    if(_rightEye != null) {
                        PlaySmileAnimation(_rightEye);
                    }

                    _restartBlinkingAnimationFlag = true;
                    break;
                }
                case EyeAnimations.Scare:
                {
                    _characterController.StopCoroutine(_blinkingAnimationCoroutine);
                    _restartBlinkingAnimationFlag = true;
                    break;
                }
            }
        }

        private IEnumerator BlinkingAnimationCoroutine() {
			while (true) {
				// The float Random.Range can return both ends, so waits run from 2 to 7 s.
				yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 7f));
                PlayAnimation(EyeAnimations.Blink);
			}
        }

        private void OnAnimationComplete(EyeController eyeController) {
            // Returns the eye to its idle look and releases the finished sequence before clearing
            // the busy flag.
            eyeController.SetEyeIdle();
            eyeController.sequence.Kill(false);
            _isAnimationPlaying = false;

            if(_restartBlinkingAnimationFlag) {
                _blinkingAnimationCoroutine = _characterController.StartCoroutine(BlinkingAnimationCoroutine());
                _restartBlinkingAnimationFlag = false;
            }
        }

        private void PlayBlinkAnimation(EyeController eye) {
            _isAnimationPlaying = true;
            eye.SetEyeIdle();
            eye.sequence.Kill(false);
            eye.sequence = DOTween.Sequence();
            // Closes the eye by squashing its y scale to 0 over 0.1 s, then reopens it in 0.01 s.
            eye.sequence.Append(eye.transform.DOScaleY(0f, .1f));
            eye.sequence.Append(eye.transform.DOScaleY(1f, 0.01f));
            eye.sequence.OnComplete(() => OnAnimationComplete(eye));
        }

        private void PlaySmileAnimation(EyeController eye) {
            _isAnimationPlaying = true;
            eye.SetEyeSmile();
            eye.sequence.Kill(false);
            eye.sequence = DOTween.Sequence();
            // Bobs the pupil up 0.15, down, up 0.1 and down again, 1.2 s in all.
            eye.sequence.Append(eye.eyeBlack.transform.DOLocalMoveY(0.15f, 0.40f));
            eye.sequence.Append(eye.eyeBlack.transform.DOLocalMoveY(0f, 0.30f));
            eye.sequence.Append(eye.eyeBlack.transform.DOLocalMoveY(0.1f, 0.30f));
            eye.sequence.Append(eye.eyeBlack.transform.DOLocalMoveY(0f, 0.20f));
            eye.sequence.OnComplete(() => OnAnimationComplete(eye));
        }

        public void DraggingFollow(Vector3 position) {
            if(!_isAnimationPlaying && !_isSmiling) {
                _leftEye.UpdatePosition(position);
                if(_rightEye != null) {
                    _rightEye.UpdatePosition(position);
                }
            }
        }

        /// <summary>
        /// Passed to both eyes regardless of the busy flags.
        /// </summary>
        public void DragRelease() {
            _leftEye.DragRelease();
            if(_rightEye != null) {
                _rightEye.DragRelease();
            }
        }

        /// <summary>
        /// Resets eye and pupil scales to one, since a killed blink can leave an eye squashed.
        /// </summary>
        public void KillTweens() {
            _leftEye.sequence.Kill(false);
            _leftEye.eyeBlack.transform.localScale = Vector3.one;
            _leftEye.transform.localScale = Vector3.one;
            if(_rightEye != null) {
                _rightEye.sequence.Kill(false);
                _rightEye.eyeBlack.transform.localScale = Vector3.one;
                _rightEye.transform.localScale = Vector3.one;
            }
        }
    }
}
