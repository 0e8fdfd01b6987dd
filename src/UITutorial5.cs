/*
 * Loops a coin animation on a monster unit: four steps of 5 coins each, half a second apart, then
 * back to zero and a restart after another half second. A background click destroys the panel and
 * fires the callback once.
 */
using UnityEngine;
using System.Collections;

public class UITutorial5 : MonoBehaviour 
{
	[SerializeField] private MonsterUnit				unit;

	public VoidDelegate 							tutorial5Delegate;

	private int 									value = 5;

	private void Awake()
	{
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_MSG_POPUP);
	}

	public void SetTutorial5()
	{
		StartCoroutine(Co_Animation());
	}

	public IEnumerator Co_Animation()
	{
		for(int i=0; i<4; i++)
		{
			UpProgressBar();
			yield return new WaitForSeconds(0.5f);
		}

		unit.TotalCoin 		= 0;
		unit.HandleOnChangeCoin();

		yield return new WaitForSeconds(0.5f);

		// Each pass starts a new coroutine, so the loop runs until the object is destroyed.
		SetTutorial5();
	}

	public void UpProgressBar()
	{
		unit.TotalCoin 		= unit.TotalCoin + value;
		unit.HandleOnChangeCoin();
	}

	public void OnBGClick()
	{
		Destroy(gameObject);

		if( tutorial5Delegate != null )
		{
			tutorial5Delegate();
			tutorial5Delegate = null;
		}
	}
}
