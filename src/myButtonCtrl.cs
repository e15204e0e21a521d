using UnityEngine;

/// <summary>
/// NGUI button that sets a previewCameraOrbit axis while hovered and pressed.
/// </summary>
public class myButtonCtrl : MonoBehaviour {
	public previewCameraOrbit camOrbit;
	public int TypeEvent; // 1:left, 2:right, 3:top, 4:bottom, 5:zoom-, 6:zoom+
	private UISprite bttn; //спрайт кнопки
	private BoxCollider box;
	// Use this for initialization
	private bool mouseOver;
	void Start () {
		bttn = GetComponent<UISprite>();
		box = GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update () {
		if (mouseOver)
		{	//при нажатии и отпускании кнопки
			// The axis is set once on press and kept until release, so the camera keeps moving
			// every frame the button is held.
			if (Input.GetMouseButtonDown(0))
			{	//смена цвета
				bttn.color = new Color(0.4797f, 0.6084f, 0.7137f);
				//вызвать функцию класса камеры
				switch (TypeEvent)
				{
					case 1:
					{
						camOrbit.axisX -= 0.045f;
					break;
					}
					case 2:
					{
						camOrbit.axisX += 0.045f;
					break;
						
					}
					case 3:
					{
						camOrbit.axisY -= 0.025f;
					break;
						
					}
					case 4:
					{
						camOrbit.axisY += 0.025f; 
					break;
						
					}
					case 5:
					{
						camOrbit.axisZoom -= 0.005f;
					break;
						
					}
					case 6:
					{
						camOrbit.axisZoom += 0.005f;
					break;
						
					}
					
				}
			}
		}
		if (Input.GetMouseButtonUp(0))
		{  //установка нуля и смена цвета
			// Release clears all three axes, not only the one this button set, wherever the
			// pointer is; a button it has left keeps its hover-out colour.
			camOrbit.axisX = 0;
			camOrbit.axisY = 0;
			camOrbit.axisZoom = 0;
			if (mouseOver) bttn.color = Color.white;
			
		}
		
	}
	/// <summary>
	/// Presses count only while mouseOver is true, and these hover handlers are what set it.
	/// </summary>
	public void OnHoverOver()
	{	//при наведении курсора
		mouseOver = true;
		bttn.color = Color.white;
	}
	public void OnHoverOut()
	{	//при уводе курсора
		mouseOver = false;
		bttn.color = new Color(0.721f, 0.721f, 0.721f);
	}
}
