using UnityEngine;

/// <summary>
/// Holds no behaviour; only the Word.isChinese flag marks Chinese words.
/// </summary>
public class ChineseWord : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
	
    }
	
    // Update is called once per frame
    void Update()
    {
	
    }
}
