using UnityEngine;

public class DisableIfFinalBuild : MonoBehaviour
{
	public GameObject[] toEnableInFinal_DisableOtherWise;
	public GameObject[] toDisableInFinal_EnableOtherWise;

	public void Awake()
	{
#if UNITY_EDITOR
		for(int i = 0; i < toEnableInFinal_DisableOtherWise.Length; i++)
		{
			if(toEnableInFinal_DisableOtherWise[i] != null)
				toEnableInFinal_DisableOtherWise[i].SetActive(false);
		};
		
		for (int i = 0; i < toDisableInFinal_EnableOtherWise.Length; i++)
		{
			if (toDisableInFinal_EnableOtherWise[i] != null)
				toDisableInFinal_EnableOtherWise[i].SetActive(true);
		};
#else
		for (int i = 0; i < toEnableInFinal_DisableOtherWise.Length; i++)
		{
			if (toEnableInFinal_DisableOtherWise[i] != null)
				toEnableInFinal_DisableOtherWise[i].SetActive(true);
		};

		for (int i = 0; i < toDisableInFinal_EnableOtherWise.Length; i++)
		{
			if (toDisableInFinal_EnableOtherWise[i] != null)
				toDisableInFinal_EnableOtherWise[i].SetActive(false);
		};
#endif
	}
}
