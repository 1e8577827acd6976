/*
 * Tracks points clamped to 0–29 and turns them into a level from 0 to 4. A right answer adds 2 and
 * three wrong answers take 3. Points start at a random 0–14, except on first launch, marked by a
 * PlayerPrefs key, where Init sets 0.
 */
using UnityEngine;

public class DifficultySystem 
{
	private int currentPoints = UnityEngine.Random.Range(0, 15);

	public void Init()
	{
		if(IsFirstTimeStartGame()){
			currentPoints = 0; 
		}
	}

	public void AnswerRight()
	{
		ChangePointBy(2); 
	}

	public void OnTrheeAnswersWrong()
	{
		ChangePointBy(-3); 
	}


	public void SkipQuestion(){
		ChangePointBy (0); 
	}


	public int GetLevel()
	{
		// Integer division: 17 points give level 2, 29 give 4.
		int newLevel = (int)(currentPoints / 6);
		return newLevel;			
	}



	void ChangePointBy(int pointsIncrease){
		currentPoints += pointsIncrease;
		currentPoints = Mathf.Clamp(currentPoints, 0, 29);
	}



	private bool IsFirstTimeStartGame()
	{
		if (PlayerPrefs.HasKey("AR_FirstTimeStartGame"))
		{
			return(false);
		}
		else
		{
			PlayerPrefs.SetInt ( "AR_FirstTimeStartGame", 1);
			return(true);		
		}
	}
}
