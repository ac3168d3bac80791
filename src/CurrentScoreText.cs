/*
 * Shows the running score in a Text, polling ScoreManager.GetScoreSoFar every refreshTime seconds
 * from Start until the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CurrentScoreText : MonoBehaviour 
{
	[SerializeField] protected float refreshTime;
	[SerializeField] private Text textComponent;

	private void OnDestroy()
	{
		StopAllCoroutines();
	}

	private IEnumerator UpdateScore()
	{
		while(true)
		{
			// Leading digits are optional in this format: 5.5 shows "5.50" and 0.25 shows ".25".
			textComponent.text = string.Format("{0:###.00}", ScoreManager.GetScoreSoFar());
			yield return new WaitForSeconds(refreshTime);
		}
	}

	private void Start()
	{
		StartCoroutine(UpdateScore());
	}

}
