using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Advisor panel: a queue of messages, each faded in, held, then replaced by the next or closing
/// the panel.
/// </summary>
public class sovetnikMng : MonoBehaviour {
	/// <summary>
	/// Queue entry: text, seconds to hold once fully visible, and whether to hide the panel after
	/// it.
	/// </summary>
	public struct itemTxtStack
	{
		public string text;
		public float delayAft;
		public bool closeOnEnd;
		public static itemTxtStack Create(string msg, float delay, bool closeEnd){
		itemTxtStack res;
			res.text = msg;
			res.delayAft = delay;
			res.closeOnEnd = closeEnd;
			return res;
		}
	}
	
	public UITexture avatarka;
	public UILabel textMsg;
	public UISprite bckgMsg;
	public bool isOpen;
	public bool isEndShowText = true;
	public bool animateAlpha = true;
	public bool canCloseOnAva = true;
	
	private List<itemTxtStack> textsStack = new List<itemTxtStack>();
	private float nextTime;
	/// <summary>
	/// Also serves as the phase: 0 start, 0..1 fading in, 1..2 triggers the hold, 3 hold done.
	/// </summary>
	private float tekAlpha;
	
	public string  TextOfMessage{
		get{
			if(textMsg != null)
			{	//return just text
				return textMsg.text;
			}
			return string.Empty;
			
		}
		set{
			//set text of label
			if (textMsg != null)
			{
				textMsg.text = value;
			}		
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (textsStack.Count > 0 && Time.time > nextTime && animateAlpha)
		{ 	//если надо анимировать появление и есть еще текст и время вышло
			if (tekAlpha == 0)
			{	//при первой итерации двигаем альфу и смещаем след. время
				textMsg.alpha = 0;
				textMsg.text = textsStack[0].text;
				tekAlpha +=0.015f;
				isEndShowText = false;
				//если окно закрыто - отобразить его			
				if (! isOpen)
				{ 
					ShowSovetnik(string.Empty);					
				}
			}
			else if (tekAlpha < 1)
			{	//затем плавно изменяем альфу и снова смещаем след. время
				// Alpha steps 0.015 at most every 0.02 s: about 67 steps, so at least 1.33 s to
				// full opacity.
				textMsg.alpha = tekAlpha;
				tekAlpha +=0.015f;
				nextTime += 0.02f;
			}
			else if ( tekAlpha < 2)
			{   //плавное молчание 
		        // Once alpha reaches 1, waits delayAft seconds. Setting 3 marks the hold as done.
		        nextTime += textsStack[0].delayAft;
				tekAlpha = 3;
			}
			else
			{	//показать и перейти к смене след. текста 
				isEndShowText = true;
				// closeOnEnd clears the whole queue, not only this entry.
				if (textsStack[0].closeOnEnd)
				{	//если есть признак то скрыть окно
						tekAlpha = 0;
						nextTime = 0;
						textsStack.Clear();
						HideSovetnik(0);
				}
				else
				{    //удалить из стека и вывести след. текст
					textsStack.RemoveAt(0);
					tekAlpha = 0;
					nextTime = 0;
					if (textsStack.Count > 0)
					{
						nextTime = Time.time+0.05f;
						textMsg.text = textsStack[0].text;
					}
				}
			}
		}
	}
	//event after ava is hide
	public void OnFinishAvaTween()
	{	//if we are reuires animation after moving ava
		TweenPosition avaTween = avatarka.GetComponent<TweenPosition>();
		// The tweens chain: avatar slides in, then the background scales and fades in, then the
		// text shows. Hiding runs the background back, then the avatar.
		if(avaTween.direction == AnimationOrTween.Direction.Forward)
		{	//enable backgt and text UI and play their tweens 
			bckgMsg.gameObject.SetActive(true);
			textMsg.gameObject.SetActive(true);
			textMsg.gameObject.SetActive(false);
			bckgMsg.GetComponent<TweenScale>().Play(true);
			bckgMsg.GetComponent<TweenAlpha>().Play(true);
		}
	}
	//event after background tween is finished
	public void OnFinishBckgTween()
	{
		TweenAlpha bgTween = bckgMsg.GetComponent<TweenAlpha>();
		if (bgTween.direction == AnimationOrTween.Direction.Forward)
		{
			textMsg.gameObject.SetActive(true);
		} else 
		{
			TweenPosition avaTween = avatarka.GetComponent<TweenPosition>();
			avaTween.Play(false);
		}
		
	}
	#region Public Methods
	public void ShowSovetnik(string mssg)
	{	//если передан текст - вставить его первым в текущем пикселе
		// A non-empty message is shown at once and also queued first with a 1.25 s hold.
		if(!string.IsNullOrEmpty(mssg)) 
		{
			textMsg.text = mssg;	
			AddStackMssg(mssg,1.25f,false,0);
		}
		else if(textsStack.Count > 0)
		{	//иначе вывести текущий текст стека
			textMsg.text = textsStack[0].text;			
		}
		
		nextTime = Time.time + 0.02f;
		tekAlpha = 0;
		// Slides in only when closed. isOpen is set either way.
		if (!isOpen)
		{	//если диалог закрыт - открыть его (анимировать переход окна)
			avatarka.gameObject.SetActive(true);
			TweenPosition avaTween = avatarka.GetComponent<TweenPosition>();
			avaTween.Play(true);
		}
		isOpen = true;			
	}
	
	public void HideSovetnik(int mode)
	{	//mode - закрыть (чтобы потом открыть) или закрыть на взегда.. 
		// Hiding a closed panel does nothing.
		if (!isOpen) //если окно закрыто выйти
			return;
		textMsg.gameObject.SetActive(false);
		bckgMsg.GetComponent<TweenAlpha>().Play(false);
		bckgMsg.GetComponent<TweenScale>().Play(false);	//цепляем OnFinish и победа	
		isOpen = false;
	
	}
	private bool InStack(string txt)
	{ //проверяет, есть ли указанный текст в стеке
		foreach (itemTxtStack itm in textsStack)
		{	//смотрим
			if (itm.text == txt)
			{	//нашли - вернуем истину
				return true;
			}
		}
		return false;
	}
	
	public void AddStackMssg(string text, float delay = 2, bool hideSovetOnEnd = false, int pos = -1)
	{	//если текст пустой - выход 
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// Text already queued is dropped, so repeated calls add no copies. pos -1 appends,
		// otherwise pos must lie in 0..Count.
		if (!InStack(text))
			textsStack.Insert(pos == -1? textsStack.Count : pos, itemTxtStack.Create(text, delay, hideSovetOnEnd)); 		//вставить текст в стек в порядке бьенного в pos (-1 - в конец)
		// Restarts the timer only when no fade is under way.
		if (animateAlpha && tekAlpha == 0)
		{	//ожидать появление текста
			nextTime = Time.time + 0.05f;
		}		
	}
	public void OnClickAva()
	{	//скрыть диалог.. если можно закрыть
		if (canCloseOnAva)
		{
			textsStack.Clear(); //очищаем стек
			//сбрасываем параметры альфы
			tekAlpha = 0;
			nextTime = 0;
			//скрываем
			HideSovetnik(0);			
		} else
		{	//сообщение о том что закрыть сейчас нельзя
			string tmpStr = "Извини, сейчас нельзя закрыть наш диалог.. \n\n\n";
			textMsg.text = tmpStr;
			nextTime = 0;
			tekAlpha = 0;			
			// Put at the front. Repeated clicks add no copies because queued text is skipped.
			AddStackMssg(tmpStr,3f,false,0); //вывести его первым и в бесконечную петлю
		}
	}
	public void OnClickMessage()
	{	//следующая запись в стеке или продолжение отображения текста
		if (textsStack.Count > 0)
		{
			// Hides the panel but leaves the queue as it is.
			if (textsStack[0].closeOnEnd)
			{	//скрыть если надо скрыть
				HideSovetnik(0);
			} else
			{	//просить следующую запись
				textsStack.RemoveAt(0);
				tekAlpha = 0;
				nextTime = Time.time + 0.02f;
				if (textsStack.Count > 0)
				{
					textMsg.text = textsStack[0].text;
				}
			}
		}
	}
	#endregion
}
