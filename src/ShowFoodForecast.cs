/*
 * Points the scene's food forecast bubble at pivotPoint on demand and hides it again. The bubble
 * is looked up once in Start.
 */
using UnityEngine;

public class ShowFoodForecast : MonoBehaviour
{
	[SerializeField] Transform pivotPoint;

	FoodForecastInfoBubble bubble;

	void Start()
	{
		bubble = GameObject.FindObjectOfType<FoodForecastInfoBubble>();
	}
	
	public void ShowBubble()
	{
		bubble.SetTarget(pivotPoint.position);
	}	

	public void HideBubble()
	{
		bubble.Hide();
	}
}
