/*
 * Describes a spelling word of one or two lines and resolves its assets. Instance members index
 * and measure letters across both lines and pick the English or Chinese sound list path. Static
 * members turn a character into a resource name and load SVG backgrounds and underlines through
 * the resources manager, logging an error when none is found.
 */
using UnityEngine;

using System; //for Serializable
using ZenvoRix;
using SVGImporter;

public class Word : MonoBehaviour
{

	public enum WordType
	{
		Line_1,
		Line_2
	}

	[HideInInspector]
	public WordType wordType;

	[HideInInspector]
	public string wordStr;
	[HideInInspector]
	public string wordStr_2;

	[HideInInspector]
	public bool isChinese;


	private const string charactersBackgroundSVGPath = "Spelling/SVGS/English/CharactersBackgroundSVG/"; 
	private const string charactersSVGPath = "Spelling/SVGS/English/CharactersSVG/";
	private const string soundListsPath = "Assets/Audio/SoundInfos/Designer/Spelling/English/";

	private const string charactersBackgroundSVGForChinesePath = "Spelling/SVGS/Chinese/CharactersBackgroundSVG/"; 
	private const string charactersSVGForChinesePath = "Spelling/SVGS/Chinese/CharactersSVG/";
	private const string soundListsForChinesePath = "Assets/Audio/SoundInfos/Designer/Spelling/Chinese/";

	[HideInInspector]
	public string m_audioId;
	[HideInInspector]
	public bool overrideAudioId;

	public string audioId
	{
		get 
		{
			// Only an empty value is filled in, and the result is cached: with wordStr "CA" and
			// wordStr_2 "T", the id becomes "CAT".
			if( m_audioId == string.Empty )
			{
				m_audioId = wordStr + wordStr_2;
			}
			return m_audioId;
		}
		private set{}
	}

	public char GetCharByIndex(int index)
	{
		// Indexes both lines as one sequence: for "CA" and "T", index 2 is past the first line and
		// reads wordStr_2[0], which is 'T'.
		if(index>=wordStr.Length)
		{
			return wordStr_2[index-wordStr.Length];
		}
		return wordStr[index];
	}

	public string GetLine(int line)
	{
		if(line == 1)
		{
			return wordStr;
		}
		else if(line==2)
		{
			return wordStr_2;	
		}
		return null;
	}
	public int GetLinesNum ()
	{
		// Any type other than Line_1 counts as two lines.
		if(wordType==WordType.Line_1)
		{
			return 1;
		}
		return 2;
	}

	public string GetSoundsListsPath()
	{
		return (!isChinese) ? soundListsPath : soundListsForChinesePath;
	}

	public SoundPlayer GetSoundPlayer()
	{
		return transform.GetComponentInChildren<SoundPlayer>();
	}

	public bool IsTwoLineWord()
	{
		if(wordType == WordType.Line_1)
		{
			return false;
		}
		return true;
		
	}

	public int GetTotalWordLength()
	{
		int length = wordStr.Length;
		// The second line counts toward the length only for two-line words, so a wordStr_2 left on
		// a Line_1 word is ignored.
		if(IsTwoLineWord())
		{
			length += wordStr_2.Length;
		}
		return length;
	}

	public static SVGAsset GetSVGAssetForCharacterBackground(char character)
	{

		string path = charactersBackgroundSVGPath + GetPathForCharacter(character);

		return GetSVGAssetFromPath(path);

	}

	static SVGAsset GetSVGAssetFromPath(string assetPath)
	{
		SVGAsset asset = ResourcesManager.Instance.Load(assetPath, false) as SVGAsset;
		if(asset==null){
			AR.Logger.LogError("cant find SVGAsset at"+assetPath);
		}

		return asset;

	}

	public static string GetPathForCharacter(char character)
	{
		// Two symbols map to named resources, '.' to dot and '#' to spot; any other character is
		// used as its own one-letter name.
		if(character == '.')
		{
			return "dot";
		}
		else if(character == '#')
		{
			return "spot";
		}
		else
		{
			return string.Empty + character;
		}
	}
		
	public static SVGAsset GetGrayUnderlineSVG()
	{
		// These static underline lookups always read from the English background folder.
		string path = charactersBackgroundSVGPath + "Underline";
		return GetSVGAssetFromPath(path);
	}

	public static SVGAsset GetYellowUnderlineSVG()
	{
		string path = charactersBackgroundSVGPath + "Underline_01";
		return GetSVGAssetFromPath(path);
	}

	public static SVGAsset GetGreenUnderlineSVG()
	{
		string path = charactersBackgroundSVGPath + "Underline_02";
		return GetSVGAssetFromPath(path);
	}

}
