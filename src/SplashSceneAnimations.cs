/*
 * Runs the splash scene's timed entrance: a house clip, a set of animals, a logo with sounds and
 * two particle bursts, then reports the end through OnEntranceAnimationEnd. Init must come before
 * PlayAnimations, because it freezes the house on its first frame, initialises the animals and
 * furniture setters, and caches the sound player the coroutines use. Any animal finishing its
 * greeting is relayed as OnAnimalSaidHi. StopAnimations halts the house, the animals, the timed
 * sequence and both sounds it started.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SplashSceneAnimations : MonoBehaviour
{
	[SerializeField] private Animation houseAnimation;
	[SerializeField] private List<SplashAnimalController> splashAnimals;
	[SerializeField] private List<FurnitureTextureSetter> furnitureTextureSetters;
	[SerializeField] private Animator logoAnimation;
	[SerializeField] private ParticleSystem logoParticlesOne;
	[SerializeField] private ParticleSystem logoParticlesTwo;
	
	public event Action OnEntranceAnimationEnd;
	public event Action OnAnimalSaidHi;
	
	private ZenvoRix.SoundPlayer soundPlayer;
	private int splashSoundId;
	private int splashLogoSoundId;
	
	public void Init ()
	{
		// Speed 0 at time 0 holds the house on its first frame until StartSplashAnimation sets the
		// speed to 1.
		houseAnimation["SplashScreen"].time = 0f;
		houseAnimation["SplashScreen"].speed = 0f;
		houseAnimation.Play("SplashScreen");
		
		for(int index = 0; index < splashAnimals.Count; index++)
		{
			splashAnimals[index].Init();
			// One handler serves every animal, so a greeting from any of them raises
			// OnAnimalSaidHi.
			splashAnimals[index].OnHiAnimationFinished += OnHiAnimationFinishedHandler;
		}
	
		for(int index = 0; index < furnitureTextureSetters.Count; index++)
		{
			furnitureTextureSetters[index].Init();
		}
		
		soundPlayer = GetComponent<ZenvoRix.SoundPlayer>();
	}

	public void PlayAnimations ()
	{
		StartCoroutine(PlayAnimationsCoroutine());
	}
	
	private IEnumerator PlayAnimationsCoroutine () 
	{
		splashLogoSoundId = soundPlayer.Play("Splash Screen");
		yield return new WaitForSeconds(0.2f);
		
		for(int index = 0; index < splashAnimals.Count; index++)
		{
			splashAnimals[index].PlayAnimations();
		}
		
		// Measured from PlayAnimations, the house starts at 0.5 s, the logo appears at 4.2 s, the
		// squeeze sound and first particles come at 4.5 s, the second particles at 5.0 s and the
		// end event at 6.0 s.
		StartCoroutine("StartSplashAnimation");
	}
	
	public void StopAnimations ()
	{
		houseAnimation.Stop();
	
		for(int index = 0; index < splashAnimals.Count; index++)
		{
			splashAnimals[index].StopAnimations();
		}
		
		// Stopping by name works because this coroutine is started through its string name.
		StopCoroutine("StartSplashAnimation");
		
		// Both ids come from the Play calls in the two coroutines, so each stop targets the sound
		// that call started.
		soundPlayer.Stop(splashSoundId, 0.2f);
		soundPlayer.Stop(splashLogoSoundId, 0.2f);
	}

	private IEnumerator StartSplashAnimation ()
	{
		yield return new WaitForSeconds(0.3f);
		
		houseAnimation["SplashScreen"].speed = 1f;
		houseAnimation.Play();

		yield return new WaitForSeconds(3.7f);
		
		logoAnimation.gameObject.SetActive(true);
		logoAnimation.speed = 0.8f;
		yield return new WaitForSeconds(0.3f);
		splashSoundId = soundPlayer.Play("LogoSqueeze");
		
		logoParticlesOne.Play();
		yield return new WaitForSeconds(0.5f);
				
		logoParticlesTwo.Play();
		yield return new WaitForSeconds(1f);
				
		if(OnEntranceAnimationEnd != null)
		{
			OnEntranceAnimationEnd();
		}
	}

	private void OnHiAnimationFinishedHandler ()
	{
		if(OnAnimalSaidHi != null)
		{
			OnAnimalSaidHi();
		}
	}
}
