/*
 * Immediate-mode debug panel, rebuilt on every OnGUI call, for auditioning animal voice lines. One
 * button per child of animalsParent selects its AnimalVoiceController, and four level buttons pick
 * a level. Arrow pairs cycle a letter from a to z and a card id from 1 to 38. PLAY calls
 * PlayWithSoundInfo with the selection and advances index, wrapping at the controller's entry
 * count for that level. Sizes and positions are fractions of the screen, so the layout scales with
 * resolution.
 */
using UnityEngine;

public class VoiceTestsUI : MonoBehaviour
{
    /// <summary>
    /// The level loop runs from 1 to maxLevels + 1, giving four buttons.
    /// </summary>
    const int maxLevels = 3;
    int index;
    AnimalVoiceController currentAnimalVoiceController;
    bool isEndPart;
    Texture2D texBlue;

    [SerializeField]
    Transform animalsParent;

    [SerializeField]
    Texture arrowRight, arrowLeft;

    //percentages from screen
    public float buttonWidthPercentage = 0.05f;
    public float buttonHeightPercentage = 0.02f;
    public float animalsXPercentage = 0.05f;
    public float levelsXPercentage = 0.15f;
    public float playXPercentage = 0.55f;
    public float yOffsetPercentage = 0.05f;

    /// <summary>
    /// -1 until a level button is pressed; PLAY is drawn only after both an animal and a level are
    /// chosen.
    /// </summary>
    int currentLevel = -1;
    char currentChar = 'a';
    CardId currentCardId = CardId.Bathtub;

    void OnGUI()
    {
        //set all up
        GUIStyle btnStyle = new GUIStyle(GUI.skin.button);
        btnStyle.fontSize = 40;
        btnStyle.alignment = TextAnchor.MiddleCenter;
        btnStyle.normal.textColor = Color.white;

        GUIStyle btnPlayStyle = new GUIStyle(GUI.skin.button);
        btnPlayStyle.fontSize = 50;
        btnPlayStyle.normal.textColor = Color.white;

        // The play button's texture is made on the first OnGUI call and kept for the later ones.
        if (texBlue == null)
        {
            texBlue = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            texBlue.SetPixel(0, 0, new Color(0, 0.8f, 0));
            texBlue.Apply();
        }

        btnPlayStyle.normal.background = texBlue;

        float buttonWidth = buttonWidthPercentage * Screen.width;
        float buttonHeight = buttonHeightPercentage * Screen.height;
        float animalsX = animalsXPercentage * Screen.width;
        float levelsX = levelsXPercentage * Screen.width;
        float playX = playXPercentage * Screen.width;
        float yOffsetX = yOffsetPercentage * Screen.height;

        //build buttons for animals
        for (int i = 0; i < animalsParent.childCount; i++)
        {
            // Rows are yOffsetX * 1.4 apart: at 1080 pixels high, 0.05 * 1080 * 1.4 = 75.6 pixels,
            // with buttons 0.02 * 1080 * 1.4 = 30.24 pixels tall.
            if (GUI.Button(new Rect(animalsX, yOffsetX * i * 1.4f, buttonWidth, buttonHeight * 1.4f), animalsParent.GetChild(i).name, btnStyle))
            {
                currentAnimalVoiceController = (animalsParent.GetChild(i)).GetComponent<AnimalVoiceController>();
                // Each newly chosen animal starts from its first entry.
                index = 0;
            }
        }

        //build buttons for levels
        for (int i = 1; i <= maxLevels+1; i++)
        {
            // The default label is overwritten for all four buttons, and currentLevel takes the
            // button number, so the starts-with button sets 3 and the ends-with button sets 4.
            string finalStr = "Level " + (i - 1);
            if (i == 1)
                finalStr = "Level 1 2";
            if( i == 2)
                finalStr = "Level 3 4";
            if (i == 3)
                finalStr = "Sth start with";
            if (i == 4)
                finalStr = "sth end with";
            
            if (GUI.Button(new Rect(levelsX, yOffsetX * (i-1) * 1.4f, buttonWidth * 1.6f, buttonHeight * 1.4f), finalStr, btnStyle))
            {
                currentLevel = i;
                // Only the ends-with button sets isEndPart.
                isEndPart = (currentLevel == 4);
                index = 0;
            }
        }

        if (currentAnimalVoiceController != null && currentLevel != -1)
        {
            if (GUI.Button(new Rect(playX, 0, buttonWidth  * 0.8f, buttonHeight * 1.4f), "PLAY", btnPlayStyle))
            {
                // The starts-with button's 3 becomes 4 at the first PLAY and stays 4, so both
                // letter buttons play level 4 entries, told apart only by isEndPart.
                if (currentLevel == 3)
                    currentLevel = 4;

                currentAnimalVoiceController.PlayWithSoundInfo(currentLevel, index, currentCardId, currentChar, isEndPart);
                index += 1;
                // Wraps over the level's entries, e.g. 3 entries play 0, 1, 2, 0; an entry count
                // of 0 would throw on the modulo.
                index %= currentAnimalVoiceController.GetEntriesPerLevel(currentLevel);
            }
        }

        //----- char select buttons
        //left
        if (GUI.Button(new Rect(Screen.width * 0.25f - buttonWidth * 0.25f, Screen.height - buttonHeight, buttonWidth * 0.5f, buttonHeight), arrowLeft))
        {
            int intChar = System.Convert.ToInt32(currentChar);
            // 97 and 122 are 'a' and 'z', so the letter wraps around the lower-case alphabet in
            // both directions.
            currentChar = (intChar == 97) ? 'z' : (char)(intChar - 1);
        }

        //text
        GUI.TextArea(new Rect(Screen.width * 0.5f - buttonWidth * 0.25f, Screen.height - buttonHeight, buttonWidth*0.5f, buttonHeight), currentChar.ToString().ToUpper(), btnStyle);

        //right
        if (GUI.Button(new Rect(Screen.width * 0.75f - buttonWidth * 0.25f, Screen.height - buttonHeight, buttonWidth * 0.5f, buttonHeight), arrowRight))
        {
            int intChar = System.Convert.ToInt32(currentChar);
            currentChar = (intChar == 122) ? 'a' : (char)(intChar + 1);
        }

        //----- cardId select buttons
        //left
        if (GUI.Button(new Rect(Screen.width * 0.25f - buttonWidth * 0.25f, Screen.height - buttonHeight*2f, buttonWidth * 0.5f, buttonHeight), arrowLeft))
        {
            int cardNum = (int)currentCardId;
            cardNum = (cardNum == 1) ? 38 : cardNum - 1; //38 is last cardId num
            // Enum.ToObject accepts any number, so a value from 1 to 38 without a named member
            // shows as digits in the field.
            currentCardId = (CardId)System.Enum.ToObject(typeof(CardId), cardNum);
        }

        //text
        GUI.TextField(new Rect(Screen.width * 0.5f - buttonWidth, Screen.height - buttonHeight * 2f, buttonWidth * 2f, buttonHeight), currentCardId.ToString().ToUpper(), btnStyle);

        //right
        if (GUI.Button(new Rect(Screen.width * 0.75f - buttonWidth * 0.25f, Screen.height - buttonHeight * 2f, buttonWidth * 0.5f, buttonHeight), arrowRight))
        {
            int cardNum = (int)currentCardId;
            cardNum = (cardNum == 38) ? 1 : cardNum + 1; //38 is last cardId num
            currentCardId = (CardId)System.Enum.ToObject(typeof(CardId), cardNum);
        }
    }
}
