/*
 * Holds a list of ITouchListItem rows and, each frame, turns a mouse release or a single touch
 * into either a selected row index or a change to the scroll offset. Draw passes that offset to a
 * GUILayout scroll view and takes back whatever the view returns. After a drag ends without a
 * selection, the velocity fades to zero over inertiaDuration and reverses at either end.
 * Subclasses act on the choice by overriding SetSelectedItem, which runs with selected already
 * set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TouchList
{
	private Vector2 scrollPosition = new Vector2();
	protected List<ITouchListItem> items = new List<ITouchListItem>();
	
	/// <summary>
	/// -1 means no row; a move, a cancel, or any frame without exactly one touch resets it.
	/// </summary>
	protected int selected = -1;
	protected Rect area;
	protected Rect touchArea;
	private float inertiaDuration = 0.5f;

	private float scrollVelocity; 
	private float timeTouchPhaseEnded;
	protected float itemHeight;
	private float lastBounceTime;

	public TouchList(Rect area, float itemHeight)
	{
		this.area=area;
		touchArea.x=area.x;
		touchArea.y=area.y;
		// Matches the row width used in Draw, so the right-hand strip where the forced vertical
		// scrollbar sits does not count as a list touch.
		touchArea.width=area.width*0.975f-30;
		touchArea.height=area.height;
		this.itemHeight=itemHeight;
	}

	public void Clear()
	{
		scrollPosition.y=0;
		items.Clear();
	}

	public void AddItem(ITouchListItem item)
	{
		items.Add(item);
	}

	public void AddItems(List<ITouchListItem> list)
	{
		foreach(ITouchListItem item in list)
		{
			items.Add(item);
		}
	}

	protected virtual void SetSelectedItem()
	{
	}

	public void Update()
	{
		// Mouse input is read only off mobile players, and selection happens on button release
		// inside the list.
		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
			bool inside=IsTouchInsideList(Input.mousePosition);
			if (Input.GetMouseButtonUp(0) && inside)
			{
				selected=TouchToRowIndex(Input.mousePosition);
				scrollVelocity=0;
				SetSelectedItem();
			}
		}

		if(Input.touchCount!=1)
		{
			selected=-1;
			if(scrollVelocity!=0)
			{
				// t runs from 0 to 1 over inertiaDuration after the lift; 0.25 s after a lift with
				// 0.5 s gives t = 0.5, halving the velocity.
				float t=Mathf.Clamp01((Time.time-timeTouchPhaseEnded)/inertiaDuration);
				if(scrollPosition.y<=0 || scrollPosition.y>=items.Count*itemHeight-area.height)
				{
					// Allows at most one reversal per half second, so the velocity does not flip
					// every frame while the list is still past an end.
					if(Time.time-lastBounceTime>0.5f)
					{
						if(scrollVelocity>0)
						{
							if(scrollVelocity>200)
							{
								// A reversal keeps the speed but caps it at 200: 350 becomes -200,
								// and 150 becomes -150.
								scrollVelocity=-200;
							}
							else
							{
								scrollVelocity=-scrollVelocity;
							}
						}
						else
						{
							if(scrollVelocity<-200)
							{
								scrollVelocity=200;
							}
							else
							{
								scrollVelocity=-scrollVelocity;
							}
						}
						lastBounceTime=Time.time;
					}
				}
				float velocity=Mathf.Lerp(scrollVelocity,0,t);
				scrollPosition.y+=velocity*UnityEngine.Time.deltaTime;
				if(t>=1)
				{
					scrollVelocity=0;
				}
			}
			return;
		}
		Touch touch = Input.touches[0];
		bool isInside=IsTouchInsideList(touch.position);
		if (touch.phase == TouchPhase.Began && isInside)
		{
			selected=TouchToRowIndex(touch.position);
			scrollVelocity=0;
		}
		else if(touch.phase == TouchPhase.Canceled  || !isInside)
		{
			selected=-1;
			return;
		}
		else if(touch.phase == TouchPhase.Moved && isInside)
		{
			selected=-1;
			scrollPosition.y+= touch.deltaPosition.y*7;
			// Pixels per second from this frame's finger delta, truncated to a whole number.
			scrollVelocity=(int)(touch.deltaPosition.y*1f/Mathf.Abs(touch.deltaTime));
		}
		else if(touch.phase == TouchPhase.Ended)
		{
			if(selected>-1 && isInside)
			{
				SetSelectedItem();
			}
			else
			{
				// A tap that kept its row selects that row; any other release starts the inertia
				// clock.
				timeTouchPhaseEnded=Time.time;				
			}
		}
	}

	public void Draw()
	{
		scrollPosition= GUILayout.BeginScrollView(scrollPosition,false,true,GUILayout.Width(area.width*0.975f),GUILayout.Height(area.height*0.97f));	
		for (int i = 0; i < items.Count; ++i)
		{
			items[i].Draw(i,area.width*0.975f-30,itemHeight);
		}
		GUILayout.EndScrollView ();
	}

	private int TouchToRowIndex(Vector2 touchPos)
	{
		// Input y counts up from the bottom of the screen, while GUI y counts down from the top.
		// With a screen height of 800, touch y 500, scroll 120, area.y 100 and row height 50: 300
		// + 120 - 100 = 320, which gives row 6.
		float touchPosY=Screen.height-touchPos.y;
		touchPosY+=scrollPosition.y;
		touchPosY-=area.y;
		int row= (int)(touchPosY/itemHeight);
		// Below the last row, -1: no row.
		row= row<items.Count ? row : -1;
		return row;
	}

	private bool IsTouchInsideList(Vector2 touchPos)
	{
		Vector2 touchPos2= new Vector2(touchPos.x, Screen.height-touchPos.y);
		return touchArea.Contains(touchPos2);
	}
}
