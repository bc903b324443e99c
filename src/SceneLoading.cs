/*
 * Fills a loading slider in growing steps about every 0.03 seconds and loads the "UI" scene once
 * the slider reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneLoading : MonoBehaviour {


	public float m_value;

	private float count = 0;
	[SerializeField]
	private Slider m_loading;

	private bool m_isgo = false;




	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		count += Time.deltaTime;

		if (count >= 0.03)
		{
			// The step grows by 0.0001 on each tick, so with m_value starting at 0 the slider
			// passes 1 after 141 ticks.
			m_value += 0.0001f;
			m_loading.value += m_value;
			count = 0;
		}

		if (m_loading.value >= 1 && m_isgo==false)
		{
			// Set before loading so the level is requested only once.
			m_isgo = true;
			Application.LoadLevel("UI");
		}
	}
}
