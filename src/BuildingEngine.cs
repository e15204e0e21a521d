/*
 * Loads a zipped model into a preview area, lets the user place, turn and scale it through nine
 * numeric input fields, and sends it to the town as a build request. Unziping fetches the archive
 * with WWW, and UnzipLoadedData unpacks each file entry into one shared memory stream and builds a
 * list of byte ranges. Update then waits for the preview's "model" child, checks for exactly one
 * OBJ entry, and hands the stream and list to that child's OBJ component; zipLoadStatus is the
 * link between unpacking and Update. The inputs hold offset at 0–2, Euler rotation at 3–5 and
 * scale at 6–8, and the button handlers, ReviewBuilding and SendBuildQuery all read that layout.
 */
#pragma warning disable 0219
#pragma warning disable 0168
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Ionic.Zip;

using VirtualTownEngine;

public class BuildingEngine : MonoBehaviour
{
	/// <summary>
	/// Sender of the build request and owner of the placed object; its avatar manager is released
	/// after sending.
	/// </summary>
	public Citizen CitizenOwner;
	/// <summary>
	/// SendBuildQuery casts this to TownBuilding, so any other type reaches the town as a null
	/// TownPoint and nothing is placed.
	/// </summary>
	public CustomTownObject TargetAreaObject;
	/// <summary>
	/// Parent of the preview; Update and SendBuildQuery look for its child named "model", which
	/// carries the OBJ loader.
	/// </summary>
	public GameObject buildingArea;
	public Camera previewCam;
	
	public UIInput nameModel;
	public UIInput urlModel;
	public UIInput urlModel_local;
	public UIInput urlGameForModel;
	/// <summary>
	/// Needs at least nine fields: 0–2 offset, 3–5 Euler angles in degrees, 6–8 scale; Update
	/// writes indexes 0 to 8 directly.
	/// </summary>
	public UIInput [] paramInputs;
	
	public UILabel statusLbl;

	private UIWidget UploadWinwow;

	/// <summary>
	/// One record per extracted file, with its start and end byte offsets inside unzipStream.
	/// </summary>
	private List<unzipFileInfo> unzipMembers = new List<unzipFileInfo>();

	/// <summary>
	/// 0 idle, 1 unpacking, 2 unpacked and waiting for Update, -1 failed; Update does nothing while
	/// this is 0 or failed.
	/// </summary>
	private int zipLoadStatus = 0;
	/// <summary>
	/// All extracted files back to back; each unpack replaces it, so earlier holders keep the old
	/// stream.
	/// </summary>
	private MemoryStream unzipStream;
	/// <summary>
	/// Preview object, set once a model is handed to the OBJ loader; ReviewBuilding does nothing
	/// while it is null.
	/// </summary>
	private GameObject model;

	void Start ()
	{
		UploadWinwow = GetComponent<UIWidget>(); 
	}

	void Update ()
	{
		if (zipLoadStatus <= 0)
			return;

		Transform foundModel = buildingArea.transform.FindChild("model");
		// If the preview child is missing, the state stays as it is and the check is retried next
		// frame.
		if (foundModel && unzipStream != null)
		{
			int OBJcount = 0;
			foreach (var unp in unzipMembers)
			{
				// Trimmed and case-insensitive, so "House.OBJ " counts, and names inside folders
				// count too.
				if (unp.nameFile.ToLower().Trim().EndsWith(".obj"))
				{
					OBJcount++;
				}
			}
			
			// Exactly one OBJ is accepted; zero or several set the failed state, where Update stops.
			if (OBJcount == 0) 
			{
				SetBuildingStatus("нет файла OBJ");
				zipLoadStatus = -1;
				return;
			}
			
			if (OBJcount > 1) 
			{
				SetBuildingStatus("слишком много OBJ");
				zipLoadStatus = -1;
				return;
			}
			
			SetBuildingStatus("чтение модели");
			OBJ newObj = foundModel.gameObject.GetComponent<OBJ>();
			{
				// The OBJ loader receives the stream and member list by reference; a later unpack
				// makes new ones.
				newObj.fromMemoryStream = unzipStream;
				newObj.unzipMembers = unzipMembers;
				newObj.objPath = "memory";
				
				newObj.enabled = true;
				
				model = foundModel.gameObject;
				
				// A fresh model starts at zero offset and rotation and unit scale.
				for (int i=0; i<6; i++)	paramInputs[i].value = "0";
				for (int i=6; i<9; i++) paramInputs[i].value = "1";
			}
			SetBuildingStatus("модель загружена");
			// Back to idle so the same stream is not handed over again next frame.
			zipLoadStatus = 0;
		}
	}

	public void OnClose ()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Null or empty text leaves the label unchanged. Text that already has the status prefix is
	/// shown as is, text containing '[' is treated as marked up and gets only the prefix, and
	/// anything else is trimmed and wrapped in yellow with dashes, e.g. " x " becomes prefix +
	/// "[FFFF00] - x -[-]".
	/// </summary>
	void SetBuildingStatus (string status)
	{
		if (string.IsNullOrEmpty(status))
			return;
		
		if (statusLbl != null)
		{
			statusLbl.text = status.ToLower().Contains("текущий статус") ? status : (status.Contains("[")) ? "[83D2FF]ТЕКУЩИЙ СТАТУС:[-] " + status : "[83D2FF]ТЕКУЩИЙ СТАТУС:[-] [FFFF00] - " + status.Trim() + " -[-]";
		}
	}

	void LoadZipFromURL (string aURL)
	{		
		byte[] buff = new byte[2048];

		if (aURL.Contains("http://") || aURL.Contains("https://"))
		{
			WebClient client = new WebClient();
			try
			{
				client.DownloadDataCompleted += delegate(object s, DownloadDataCompletedEventArgs e) 
				{ 
					zipLoadStatus = 2;
					UnzipLoadedData(buff);
				};

				client.DownloadProgressChanged += delegate (object s, DownloadProgressChangedEventArgs e)
				{
					Debug.Log("Dnld progress: " + e.ProgressPercentage);
				};

				Uri url = new Uri(aURL);
				
				try 
				{
					buff = client.DownloadData(url);
				}
				catch (Exception ex)
				{
					Debug.Log("Exeprion " + ex.Message);
					zipLoadStatus = -1;
					return;
				}
			}
			finally
			{
				if (client != null)
					client.Dispose();
			}
		}
		else
		{ 
			if (aURL.Contains("ftp://"))
			{
			}
			else 
			{
				WebClient client = new WebClient();
				try
				{
					client.DownloadDataCompleted += delegate(object s, DownloadDataCompletedEventArgs e) 
					{ 
						zipLoadStatus = 2;
						UnzipLoadedData(buff);
					};
					
					client.DownloadProgressChanged += delegate (object s, DownloadProgressChangedEventArgs e)
					{
						Debug.Log("Dnld progress: " + e.ProgressPercentage);
					};
					
					Uri url = new Uri(aURL);
				
					
					try 
					{
						buff = client.DownloadData(url);
					}
					catch (Exception ex)
					{
						Debug.Log("Exeprion " + ex.Message);
						zipLoadStatus = -1;
						return;
					}
				}
				finally
				{
					if (client != null)
						client.Dispose();
				}
			}
		}

		Debug.Log("buff length is : " + buff.Length);
		zipLoadStatus = 0;
	}

	/// <summary>
	/// Each call makes a new stream and member list, so anything that took the old ones keeps them.
	/// Entries are written one after another, e.g. a.obj of 100 bytes then a.mtl of 40 bytes give
	/// ranges 0–100 and 100–140.
	/// </summary>
	void UnzipLoadedData (byte[] data)
	{
		zipLoadStatus = 1;
		
		MemoryStream zipMStream = new MemoryStream(data);
		unzipStream = new MemoryStream();
		unzipMembers = new List<unzipFileInfo>();
		
		ReadOptions readSettings = new ReadOptions();
		// Entry names are read as UTF-8.
		readSettings.Encoding = System.Text.Encoding.UTF8;
		
		using (ZipFile zip = ZipFile.Read(zipMStream, readSettings))
		{
			SetBuildingStatus("распаковка архива");

			foreach (ZipEntry entry in zip)
			{
				if (entry.IsDirectory)
					continue;
				
				// unzipFileInfo is a value type, so Add stores a copy of this record.
				unzipFileInfo zDescr;
				zDescr.nameFile = entry.FileName;
				zDescr.folderOwner = string.Empty;
				zDescr.startOffset = unzipStream.Position;
				
				try
				{
					entry.Extract(unzipStream);
				}
				catch (Exception ex)
				{
					Debug.Log("ed " + ex);
					// A failing entry is left out of the list; bytes it wrote before failing stay
					// in the stream, and the next entry starts after them.
					continue;
				}
				
				zDescr.endOffset = unzipStream.Position;
				unzipMembers.Add(zDescr);
			}
			SetBuildingStatus("распаковка завершена");
			zipLoadStatus = 2;
		}
	}

	IEnumerator Unziping (string aInPath, string aOutPath)
	{		
		string loadUrl = aInPath;

		if ((loadUrl.Contains("http://") || loadUrl.Contains("https://")) ||
		    loadUrl.Contains("ftp://"))
		{	
		}
		else
			loadUrl = "file://" + loadUrl; 
		
		
		WWW webLoader = new WWW(loadUrl);
		
		while (!webLoader.isDone) yield return webLoader;
		
		
		if (webLoader.error != null)
		{
			zipLoadStatus = -1;
			Debug.Log(webLoader.error);
		}
		else
			UnzipLoadedData(webLoader.bytes);
	}

	/// <summary>
	/// Takes the path from urlModel_local and does nothing without a buildingArea; resetting to
	/// idle first keeps Update quiet until the new unpack finishes.
	/// </summary>
	public void LoadModelInPreview()
	{
		if (buildingArea == null)
			return;

		zipLoadStatus = 0;
		
		StartCoroutine(Unziping(urlModel_local.value, "memory")); 
	}

	/// <summary>
	/// Parses three consecutive fields; startItem must leave room for three, so with nine fields 0
	/// to 6 work and anything else gives zero. Any unparsable field, read in the current culture,
	/// makes the whole result zero, e.g. "1","2","x" gives (0,0,0).
	/// </summary>
	Vector3 InputToVector(int startItem)
	{
		if (startItem < 0 || startItem > paramInputs.Length - 3)
			return Vector3.zero;
		
		float x = 0;
		float y = 0;
		float z = 0;
		try
		{	
			x = (float) Convert.ToDecimal(paramInputs[startItem].value);
			y = (float) Convert.ToDecimal(paramInputs[startItem + 1].value);
			z = (float) Convert.ToDecimal(paramInputs[startItem + 2].value);
		}
		catch (Exception e)
		{
			Debug.Log("Can'not covert becouse: " + e.Message);
			return Vector3.zero;
		}
		
		return new Vector3(x, y, z);
	}

	/// <summary>
	/// Packs the preview into a build request and closes the panel; the stream and member list are
	/// handed on, not copied, and the next unpack makes new ones.
	/// </summary>
	public void SendBuildQuery()
	{
		LoadedObjectItem newObject = new LoadedObjectItem();
		newObject.TownPoint = TargetAreaObject as TownBuilding;
		newObject.URLmodel = urlModel.value;
		newObject.URLgame = urlGameForModel.value;
		newObject.unzipMembers = unzipMembers;
		newObject.unpackedStream = unzipStream;
		newObject.Owner = CitizenOwner;
		newObject.nameObject = nameModel.value;
		// Failed parses arrive as zero vectors; SetupBuildingInTown turns a zero scale into one.
		newObject.offsetModel = InputToVector(0);
		newObject.rotateModel = InputToVector(3);
		newObject.scaleModel = InputToVector(6);

		Transform foundModel = buildingArea.transform.FindChild("model");
		if (foundModel)
		{
			// Turns off the preview loader before the panel closes.
			OBJ objDel = foundModel.GetComponent<OBJ>();
			objDel.enabled = false;
		}

		// CoreVirtualTown stores a copy of this item that shares the stream and list, then tries
		// to place it.
		CoreVirtualTown.OnEventOccur(CitizenOwner, TypeTownEvents.BuildingEngRequest, null, newObject);
		
		urlModel.value = string.Empty;
		urlModel_local.value = string.Empty;
		model = null;

		OnClose();

		if (CitizenOwner.ctzAvatarMenager != null)
			CitizenOwner.ctzAvatarMenager.inMenage = false;
	}

	/// <summary>
	/// Applies the fields to the preview without sending; an unparsable scale field gives zero
	/// scale here, unlike placement in town.
	/// </summary>
	public void ReviewBuilding()
	{
		if (model == null)
			return;

		model.transform.localPosition = InputToVector(0);
		model.transform.localRotation = Quaternion.Euler(InputToVector(3));
		model.transform.localScale = InputToVector(6);
	}

	/// <summary>
	/// The first six characters of the button name pick the field and direction, and each press
	/// moves an angle by 2, e.g. "decr_Y" on "10" gives "8". A name matching no case leaves index 0
	/// with a plus sign, and a name shorter than six characters throws.
	/// </summary>
	public void AllRotateEvevnt (UIButton bttn)
	{
		int mIndex = 0;
		float mSign = 1;
		string objName = bttn.name.Substring(0, 6);

		switch (objName)
		{
			case "incr_X": mIndex = 3; break;
				
			case "incr_Y": mIndex = 4; break;
				
			case "incr_Z": mIndex = 5; break;
				
			case "decr_X": mIndex = 3; mSign = -1f; break;
				
			case "decr_Y": mIndex = 4; mSign = -1f; break;
				
			case "decr_Z": mIndex = 5; mSign = -1f; break;
		}

		string data = paramInputs[mIndex].value;
		float fData = 0;
		try
		{
			fData =  Convert.ToSingle(data);
		}
		finally
		{
			// If the text does not parse, this still writes 0 plus the step, and then the
			// exception leaves the method.
			fData = fData + (2 * mSign);
			paramInputs[mIndex].value = fData.ToString();
		}
	}

	/// <summary>
	/// Same scheme for the offset fields 0–2 with steps of 0.25, e.g. "incr_X" on "1" gives "1.25".
	/// </summary>
	public void AllMoveEvevnt (UIButton bttn)
	{
		int mIndex = 0;
		int mSign = 1;
		string objName = bttn.name.Substring(0, 6);
		
		switch (objName)
		{
		case "incr_X": mIndex = 0; break;
			
		case "incr_Y": mIndex = 1; break;
			
		case "incr_Z": mIndex = 2; break;
			
		case "decr_X": mIndex = 0; mSign = -1; break;
			
		case "decr_Y": mIndex = 1; mSign = -1; break;
			
		case "decr_Z": mIndex = 2; mSign = -1; break;
		}
		
		string data = paramInputs[mIndex].value;
		float fData = 0;
		try
		{
			fData =  (float)Convert.ToDouble(data);
		}
		finally
		{
			fData = fData + (0.25f * mSign);
			paramInputs[mIndex].value = string.Empty + fData;
		}
	}

	/// <summary>
	/// Same scheme for the scale fields 6–8 with steps of 0.05, e.g. "decr_Z" on "1" gives "0.95".
	/// </summary>
	public void AllScaleEvevnt (UIButton bttn)
	{
		int mIndex = 0;
		int mSign = 1;
		string objName = bttn.name.Substring(0, 6);
		
		switch (objName)
		{
		case "incr_X": mIndex = 6; break;
			
		case "incr_Y": mIndex = 7; break;
			
		case "incr_Z": mIndex = 8; break;
			
		case "decr_X": mIndex = 6; mSign = -1; break;
			
		case "decr_Y": mIndex = 7; mSign = -1; break;
			
		case "decr_Z": mIndex = 8; mSign = -1; break;
		}
		
		string data = paramInputs[mIndex].value;
		float fData = 0;
		try
		{
			fData =  (float)Convert.ToDouble(data);
		}
		finally
		{
			fData = fData + (0.05f * mSign);
			paramInputs[mIndex].value = string.Empty + fData;
		}
	}
}
