/*
 * Runs a television that moves to the next of four TelevisionState values on each Trigger,
 * ignoring the base lock and Opened flags. ApplyState maps each state to screen lighting, picture,
 * IsOn, IsWatchable and a 0 or 180 degree turn of tvModel. The map depends on whether a user
 * drawing is shown. It then asks HouseController to recheck animals, only when the TV is on a
 * grid, and to update TV sound. Drag and delete events clear or restore IsWatchable.
 * TryNotifyAnimalsAtBack tells animals in a small area near the TV about it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToggableTelevision : ToggableFurniture
{
    public TelevisionState CurrentState
    {
        get
        {
            return currentState;
        }
        private set
        {
            currentState = value;
        }
    }

    public bool HasUserDrawing { get { return hasUserDrawing; } }

    public Transform ScreenCenterPoint { get { return screenCenterPoint; } private set { } }

    public bool IsWatchable { get; private set; }

    public bool IsOn
    {
        get;
        private set;
    }

    public bool SoundPlaying { get { return soundPlaying; } set { soundPlaying = value; } }

    private TelevisionState currentState;

    [SerializeField]
    private Transform tvModel;
    private bool hasUserDrawing;

    [SerializeField]
    private Renderer drawedScreen;
    [SerializeField]
    private Renderer lightning;
    [SerializeField]
    private Transform screenCenterPoint;

    private HouseObjectSoundPlayer soundPlayer;
    private bool soundPlaying = false;

    [SerializeField]
    private FrameAnimator defaultTVAnimation;

    public void Init(bool hasUserDrawing)
    {
        this.hasUserDrawing = hasUserDrawing;
        if (this.hasUserDrawing)
        {
            // This is the same _Factor value that TurnOnWithPaint uses.
            drawedScreen.material.SetFloat("_Factor", 0f);
        }
    }

    protected override void InitializeInternal()
    {
        base.InitializeInternal();
        soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        TurnOffLightning();
        GetComponent<GridObject>().OnDragStart += OnDragStartHandler;
        GetComponent<GridObject>().OnDragEnd += OnDragEndHandler;
        GetComponent<GridObject>().OnDeleteBeforeDestroy += OnDeleteBeforeDestroyHandler;
    }

    public void LoadState(TelevisionState televisionState)
    {
        // Loading applies the saved state directly, without advancing it.
        CurrentState = televisionState;
        ApplyState(CurrentState);
    }

    public override void Trigger()
    {
        // The state is advanced first, so what gets applied is the next state in the cycle.
        UpdateState();
        ApplyState(currentState);
    }


    private void ApplyState(TelevisionState state)
    {
        if (hasUserDrawing)
        {
            ApplyStateWithUserDrawing(state);
        }
        else
        {
            ApplyStateWithoutUserDrawing(state);
        }

        // Only a TV on a grid triggers the animal recheck, while the TV sound state is updated in
        // either case.
        if (IsOnGrid())
        {
            HouseController.Instance.DoTVCheckAnimalsInRoom();
        }

        HouseController.Instance.UpdateTvSoundState();
    }


    private void ApplyStateWithUserDrawing(TelevisionState state)
    {
        switch (state)
        {
            // With a drawing, the cycle is on facing front, off facing front, off facing back,
            // then on and watchable facing back.
            case TelevisionState.FrontOne:
                TurnOnLightning();
                TurnOnWithPaint();
                IsWatchable = false;
                IsOn = true;
                Rotate(180f);
                break;
            case TelevisionState.FrontTwo:
                TurnOffLightning();
                TurnOffWithPaint();
                IsWatchable = false;
                IsOn = false;
                Rotate(180f);
                break;
            case TelevisionState.BackOne:
                TurnOffLightning();
                TurnOffWithPaint();
                IsWatchable = false;
                IsOn = false;
                Rotate(0f);
                break;
            case TelevisionState.BackTwo:
                TurnOnLightning();
                TurnOnWithPaint();
                IsWatchable = true;
                IsOn = true;
                Rotate(0f);
                break;
        }
    }

    private void ApplyStateWithoutUserDrawing(TelevisionState state)
    {
        switch (state)
        {
            // Without a drawing, the cycle is off facing front, on with the default animation
            // facing front, on and watchable facing back with the drawn screen's factor at 0, then
            // off facing back.
            case TelevisionState.FrontOne:
                TurnOffLightning();
                TurnOffWithNoPaint();
                IsWatchable = false;
                IsOn = false;
                Rotate(180f);
                break;
            case TelevisionState.FrontTwo:
                TurnOnLightning();
                TurnOnWithNoPaint();
                IsOn = true;
                IsWatchable = false;
                Rotate(180f);
                break;
            case TelevisionState.BackOne:
                TurnOnLightning();
                TurnOnWithPaint();
                IsOn = true;
                IsWatchable = true;
                Rotate(0f);
                break;
            case TelevisionState.BackTwo:
                TurnOffLightning();
                TurnOffWithNoPaint();
                IsOn = false;
                IsWatchable = false;
                Rotate(0f);
                break;
        }
    }

    private void TurnOnWithPaint()
    {
        // On the drawn screen material, _Factor 0 means on and 1 means off.
        drawedScreen.material.SetFloat("_Factor", 0f);
    }

    private void TurnOffWithPaint()
    {
        drawedScreen.material.SetFloat("_Factor", 1f);
    }

    private void TurnOffWithNoPaint()
    {
        defaultTVAnimation.gameObject.SetActive(false);
    }

    private void TurnOnWithNoPaint()
    {
        defaultTVAnimation.gameObject.SetActive(true);
    }

    private void TurnOnLightning()
    {
        // The coroutine is started and stopped by name so that StopCoroutine can end the running
        // loop.
        StartCoroutine("TVLightning");
        lightning.gameObject.SetActive(true);
    }

    private void TurnOffLightning()
    {
        StopCoroutine("TVLightning");
        lightning.gameObject.SetActive(false);
    }

    private IEnumerator TVLightning()
    {
        bool goToBlack = false;
        while (true)
        {
            Color nextColor;
            float colorTime;
            // Alternates between a random opaque colour, held 1, 2 or 3 seconds because integer
            // Random.Range excludes its maximum, and black held for half a second. Each change
            // tweens over 0.5 seconds.
            if (!goToBlack)
            {
                nextColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
                colorTime = Random.Range(1, 4);
            }
            else
            {
                nextColor = Color.black;
                colorTime = 0.5f;
            }
            goToBlack = !goToBlack;

            lightning.material.DOColor(nextColor, "_FinalTintingColor", 0.5f);

            yield return new WaitForSeconds(colorTime);
        }
    }

    public void PlayTVSound()
    {
        SoundPlaying = true;
        soundPlayer.Play("TelevisionOn");
    }

    public void StopTVSound()
    {
        SoundPlaying = false;
        soundPlayer.Stop("TelevisionOn", -1f);
    }

    private void Rotate(float angle)
    {
        // Killing any running tween first stops a quick retrigger from leaving two rotations
        // fighting.
        tvModel.transform.DOKill();
        tvModel.transform.DORotate(new Vector3(0, angle, 0), 0.3f);
    }

    private void UpdateState()
    {
        // This relies on the enum values 0 to 3. Example: BackTwo is 3, becomes 4 and wraps to
        // FrontOne.
        int nextState = (int)CurrentState;
        nextState++;
        if (nextState > 3)
        {
            nextState = 0;
        }

        CurrentState = (TelevisionState)nextState;
    }

    private void OnDestroy()
    {
        tvModel.transform.DOKill();
    }

    private void OnDragStartHandler(GridObject go)
    {
        // A TV being dragged is not watchable, and the recheck lets animals in the room react.
        IsWatchable = false;
        HouseController.Instance.DoTVCheckAnimalsInRoom();
    }

    private void OnDragEndHandler(GridObject go)
    {
        // IsWatchable, cleared when the drag started, comes back while animalCanWatchTV reports a
        // watchable state; a TV in any other state keeps its old value.
        if (animalCanWatchTV())
        {
            IsWatchable = true;
        }

        HouseController.Instance.DoTVCheckAnimalsInRoom();
    }

    private void OnDeleteBeforeDestroyHandler(GridObject go)
    {
        IsWatchable = false;
        HouseController.Instance.DoTVCheckAnimalsInRoom();
    }

    private bool animalCanWatchTV()
    {
        // True only in the one watchable state of the current picture mode, matching where
        // ApplyState sets IsWatchable.
        if (hasUserDrawing)
        {
            return currentState == TelevisionState.BackTwo;
        }
        return currentState == TelevisionState.BackOne;
    }

    public void TryNotifyAnimalsAtBack()
    {
        // Nothing happens unless the TV is placed on a grid.
        bool isInvalid = GetComponent<GridObject>().IsNotPlacedOnGrid();
        if (isInvalid == false)
        {
            List<AnimalOnGrid> animals = GetAnimalsCanWatchTV();
            for (int i = 0; i < animals.Count; ++i)
            {
                Animal animal = animals[i].GetComponent<Animal>();
                animal.NotifyTVToAnimal(this);
            }
        }
    }

    private List<AnimalOnGrid> GetAnimalsCanWatchTV()
    {
        List<AnimalOnGrid> animalsCanWatchTV = new List<AnimalOnGrid>();
        Grid.Position tvBasePos = GetComponent<FurnitureOnGrid>().Position;
        Grid grid = GetComponent<GridObject>().CurrentGridController.Grid;

        // Scans three columns centred on the TV and the two rows below its row. Example: a TV at
        // (5, 5) checks columns 4 to 6 in rows 4 and 3, six tiles, skipping any tile outside the
        // grid.
        for (int col = tvBasePos.X - 1; col <= tvBasePos.X + 1; ++col)
        {
            for (int row = tvBasePos.Y - 1; row > tvBasePos.Y - 3; --row)
            {
                Grid.Position positionToCheck = new Grid.Position(col, row);
                bool isValidPosition = grid.IsValidPosition(positionToCheck);
                if (isValidPosition)
                {
                    TryGetAnimalCanWatchTVInPos(positionToCheck, grid, ref animalsCanWatchTV);
                }
            }
        }
        return animalsCanWatchTV;
    }

    private void TryGetAnimalCanWatchTVInPos(Grid.Position positionToCheck, Grid grid, ref List<AnimalOnGrid> animalsCanWatchTV)
    {
        // Animals standing on the tile are added directly, and animals inside interactive
        // furniture on the tile are added through that furniture.
        GridObject gridObject = (GridObject)grid.GetTileAtPos(positionToCheck).GridObject;
        if (gridObject != null)
        {
            if (gridObject is AnimalOnGrid)
            { //is a animal
                animalsCanWatchTV.Add((AnimalOnGrid)gridObject);
            }
            else if (gridObject is FurnitureOnGrid)
            { //is a furniture
                InteractiveFurniture interactiveFurniture = gridObject.GetComponent<InteractiveFurniture>();
                if (interactiveFurniture != null)
                {
                    TryGetAnimalCanWatchTVInInteractiveFurniture(interactiveFurniture, ref animalsCanWatchTV);
                }
            }
        }
    }

    private void TryGetAnimalCanWatchTVInInteractiveFurniture(InteractiveFurniture interactiveFurniture, ref List<AnimalOnGrid> animalsCanWatchTV)
    {
        if (interactiveFurniture.HasAnimal)
        {
            List<IAnimalObject> animals = interactiveFurniture.GetAnimals();
            for (int i = 0; i < animals.Count; ++i)
            {
                AnimalOnGrid animal = (AnimalOnGrid)animals[i];
                animalsCanWatchTV.Add(animal);
            }
        }
    }

    private bool IsOnGrid()
    {
        return !(GetComponent<GridObject>().CurrentGridController == null);
    }

    public enum TelevisionState
    {
        /// <summary>
        /// UpdateState steps through these by their integer values, so this order is the Trigger
        /// order.
        /// </summary>
        FrontOne = 0,
        FrontTwo,
        BackOne,
        BackTwo
    }
}
