/*
 * Once the scroll content is active in the hierarchy, its height is resized to fit the children
 * that are active. AdjustScrollView can be called at any time to run that resize again.
 */
using IAPs;
using UnityEngine;
using UnityEngine.UI;

public class IAPMenu : BaseMenu
{
	[Header("Specific Menu Params")]
	public RectTransform scrollView;
	public VerticalLayoutGroup layout;

	#region Platform Android/iOS Specific

	//--------Anything beneath here is Platform specific, pointless on WebGl
	#endregion

	#region WebGL Platform Specific
	//----------Anything below is Platform specific, pointless on Android/iOS

	[Header("WebGL Platform Specific")]
	public GameObject moreGamesBtn;
	public GameObject iapBtn;
	#endregion
	
	// ----------------------------------------

	private void Start()
	{
	}

	protected override void AnimOpenCompleteEvent()
	{ 
		AdjustScrollView();
	}

	private System.Collections.IEnumerator AdjustScrollViewRoutine()
	{
		while (!scrollView.gameObject.activeInHierarchy)
		{
			yield return Yield.EndOfFrame;
		}
		
		// The height is the top padding plus each active child's preferred height plus one
		// spacing. For example, padding 10 and two children of 100 with spacing 5 give 220. Bottom
		// padding is not added.
		float height = layout.padding.top;
		
		for (int i = 0; i < scrollView.childCount; i++)
		{
			if (scrollView.GetChild(i).gameObject.activeInHierarchy)
			{
				height += scrollView.GetChild(i).GetComponent<LayoutElement>().preferredHeight + layout.spacing;
			}
		}
		
		// Only the height changes; the width keeps its current sizeDelta.
		scrollView.sizeDelta = new Vector2(scrollView.sizeDelta.x, height);
	}

	public void AdjustScrollView()
	{
		StartCoroutine(AdjustScrollViewRoutine());
	}
}
