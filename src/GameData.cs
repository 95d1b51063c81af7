/*
 * Holds one lazily created shared object that keeps session state and stores small settings and
 * file locations. Photos and custom faces are saved into fixed-size rings of numbered PNG slots.
 * The save-path methods advance an index kept in PlayerPrefs, and the list methods walk that same
 * ring newest first, keeping only slots whose file exists. Surprise-effect placement is stored in
 * PlayerPrefs as culture-independent vector text, along with unlock flags, a progress index and a
 * flashlight setting. Video paths are built from the name that generateVideoName produced last, so
 * that call must come before the video path getters.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;

public class GameData
{
	private static GameData inst;
	
	public Vector2 designSize = new Vector2 (768, 1136);

	/// <summary>
	/// setFlashLightState stores the int value of this enum under flashLightOpenedKey. The bool
	/// setter writes 0 or 1 to the same key, so eOff and eOn line up with those two values.
	/// </summary>
	public enum FlashlightState{
		eOff = 0,
		eOn = 1,
		eAuto=2
	}

	//photo save path key
	static private string kPhotoSavedIndexKey = "PhotoSavedIndexKey";
	/// <summary>
	/// These keys hold the number of the slot written last. A missing key reads as -1, so the first
	/// save goes to slot 0.
	/// </summary>
	static private string kNewFaceSavedIndexKey = "NewFaceSavedIndexKey";
	
	static private string kPhotoSaveNamePre = "Photo";
	static private string kNewFaceSaveNamePre = "NewFace";
	
	static private string kNewEyeSaveNamePre = "NewEye";
	static private string kNewEarSaveNamePre = "NewEar";
	static private string kNewNoseSaveNamePre = "NewNose";
	static private string kNewFaceIconSaveNamePre = "NewFaceIcon";
	
	static private string kSuprisePhotoSaveNamePre = "SuprisePhoto";
	static private string kSupriseHeadSaveNamePre = "SupriseHead";
	
	static private string kPhotoSaveNameExt = ".png";
	
	/// <summary>
	/// Ring sizes: photo slots are numbered 0 to 9 and new-face slots 0 to 4. Once a ring is full,
	/// each new save overwrites the oldest slot.
	/// </summary>
	static private int kMaxPhoto = 10;
	static private int kMaxNewFace = 5;
	

	public static int supriseEditIndex = 0;
	public static byte[] shareImgBytes;
	
	//video record
	private string videoName="tmp";
	public Texture2D capturedTexture;
	public bool isCapturedVideo;
	public float videoSeconds = 5.5f;
	public int currentNewFaceFilterIndex;
	public int currentSurpriseFaceIndex;
	public string selectedCustomHeadPath;
	public Sprite selectedCustomHead;
	public bool recording;

	
	//surprise headPos
	private string supriseHeadPosKey = "SupriseHeadPos";
	private string supriseHeadScaleKey = "SupriseHeadScale";
	private string supriseHeadRotateKey = "SupriseHeadRotate";
	private string supriseHeadPathKey = "SupriseHeadPath";
	private string supriseEffectPathKey = "SupriseEffectPath";
	private string supriseOriEffectPathKey = "SupriseOriEffectPath";

	//surprise unlock
	private string surpriseUnlockKey="SurpriseUnlockKey";
	/// <summary>
	/// Upper bound for the stored surprise progress. setSurpriseIndex clamps to it, and
	/// unlockedAllSurprise is true once the stored value reaches it.
	/// </summary>
	public int maxSurpriseIndex=7;
	private string surpriseIndexKey = "SurpriseIndexKey";

	public bool showingVideoAds=false;
	
	//Surprise small foods mini game
	public GameObject smallFood;
	public bool isShowAd;

	public bool unlockedAllSurprise ()
	{
		return getSurpriseIndex()>=maxSurpriseIndex;
	}


	private GameData ()
	{
	}
	
	/// <summary>
	/// Created on the first read and reused after that. The constructor is private, so this
	/// property is the only way to get a GameData.
	/// </summary>
	public static GameData instance {
		get {
			if(inst == null)
			{
				inst = new GameData ();
			}
			return inst;
		}
	}
	
	//get photo saved index
	private int getPhotoSavedIndex(){
		int photoIndex = PlayerPrefs.GetInt (kPhotoSavedIndexKey,-1);
		Debug.Log ("getPhotoSavedIndex.photoIndex: " + photoIndex);
		return photoIndex;
	}
	
	private int getNewFaceSavedIndex(){
		int newFaceIndex = PlayerPrefs.GetInt (kNewFaceSavedIndexKey,-1);
		Debug.Log ("getNewFaceSavedIndex.newFaceIndex: " + newFaceIndex);
		return newFaceIndex;
	}

	
	public string getPhotoSaveDir(){
		string dir = null;
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			// In the editor this drops the last six characters of dataPath, the "Assets" folder
			// name, so files land in the project folder rather than inside Assets. On devices they
			// go to persistentDataPath.
			dir = Application.dataPath.Substring (0, Application.dataPath.Length - 6) + "/";
		} else {
			dir = Application.persistentDataPath + "/";
		}
		return dir;
	}

	public string getVideoSaveDir(){
		string dir = null;
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			// Uses the same editor/device split as getPhotoSaveDir, with a Video subfolder. It
			// only builds the path; nothing here creates the folder.
			dir = Application.dataPath.Substring (0, Application.dataPath.Length - 6) + "/Video/";
		} else {
			dir = Application.persistentDataPath + "/Video/";
		}
		return dir;
	}

	public string getVideoDecorationSaveDir(){
		string dir = null;
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			// Uses the same split again with a VideoDeco subfolder, and again only builds the text
			// of the path.
			dir = Application.dataPath.Substring (0, Application.dataPath.Length - 6) + "/VideoDeco/";
		} else {
			dir = Application.persistentDataPath + "/VideoDeco/";
		}
		return dir;
	}


	public string generateVideoName(){
		// The text of the current time depends on the device culture, so its format varies.
		// Colons, slashes and spaces become underscores so the result can serve as a file name.
		// getVideoName returns this value until the next call.
		videoName = System.DateTime.Now.ToString();
		Debug.Log("videoName: "+videoName);
		
		videoName=videoName.Replace(":","_");
		videoName=videoName.Replace("/","_");
		videoName=videoName.Replace(" ","_");
		
		Debug.Log("videoName2: "+videoName);
		
		return videoName;
	}

	/// <summary>
	/// Returns "tmp" until generateVideoName has run.
	/// </summary>
	public string getVideoName(){
		return videoName;
	}

	public string getOriVideoSavePath(){
		return instance.getVideoSaveDir () + getVideoName () + ".avi";
	}

	public string getVideoSavePath(){
		string videoPath=string.Empty;
		// On iOS and Android the path ends in .mp4. Elsewhere it ends in .avi, and
		// getOriVideoSavePath always uses .avi.
		if(Application.platform==RuntimePlatform.IPhonePlayer||Application.platform==RuntimePlatform.Android){
			videoPath = instance.getVideoSaveDir () + getVideoName () + ".mp4";
		}else{
			videoPath = instance.getVideoSaveDir () + getVideoName () + ".avi";
		}
		return videoPath;
	}

	public NewFacePath getNewFaceSavePath (int filterIndex)
	{
		int newFaceIndex = getNewFaceSavedIndex ();
		// Example: a stored index of 4 gives (4 + 1) % 5 = 0, so slot 0's five images are reused.
		// With nothing stored, -1 also gives slot 0. The new index is written to PlayerPrefs here,
		// before any image exists, so each call claims a slot even if the caller never saves the
		// files.
		int nextNewFaceIndex = (newFaceIndex + 1) % kMaxNewFace;
		string newEarSaveName = kNewEarSaveNamePre + nextNewFaceIndex + kPhotoSaveNameExt;
		string newEyeSaveName = kNewEyeSaveNamePre + nextNewFaceIndex + kPhotoSaveNameExt;
		string newFaceSaveName = kNewFaceSaveNamePre + nextNewFaceIndex + kPhotoSaveNameExt;
		string newNoseSaveName = kNewNoseSaveNamePre + nextNewFaceIndex + kPhotoSaveNameExt;
		string newFaceIconSaveName = kNewFaceIconSaveNamePre + nextNewFaceIndex + kPhotoSaveNameExt;
		
		NewFacePath newFacePath;
		newFacePath.ear = getPhotoSaveDir () + newEarSaveName;
		newFacePath.eye = getPhotoSaveDir () + newEyeSaveName;
		newFacePath.face = getPhotoSaveDir () + newFaceSaveName;
		newFacePath.nose = getPhotoSaveDir () + newNoseSaveName;
		newFacePath.faceIcon = getPhotoSaveDir () + newFaceIconSaveName;
		// The filter index is also stored under "NewFace" plus the slot number, and listAllNewFace
		// reads it back as typeIndex.
		newFacePath.typeIndex = filterIndex;
		//save the new face filter index
		PlayerPrefs.SetInt(kNewFaceSaveNamePre+nextNewFaceIndex,filterIndex);
		
		Debug.Log ("getNewFaceSavePath.newFacePath: " + newFacePath);
		
		//save the new face index, next time +=1
		PlayerPrefs.SetInt (kNewFaceSavedIndexKey, nextNewFaceIndex);
		
		return newFacePath;
	}
	
	public string getPhotoSavePath ()
	{
		int photoIndex = getPhotoSavedIndex ();
		// Same ring logic with 10 slots: a stored 9 wraps to Photo0.png. The index advances on
		// every call, so call this once per photo actually saved.
		int nextPhotoIndex = (photoIndex + 1) % kMaxPhoto;
		string photoSaveName = kPhotoSaveNamePre + nextPhotoIndex + kPhotoSaveNameExt;
		
		Debug.Log ("getNextPhotoSaveName.photoName: " + photoSaveName);
		//save photo index
		PlayerPrefs.SetInt (kPhotoSavedIndexKey, nextPhotoIndex);
		return GameData.instance.getPhotoSaveDir () + photoSaveName;
	}

	public string getPhotoSaveToSharePath(){
		// Uses a fixed name, so each share image replaces the previous one.
		return GameData.instance.getPhotoSaveDir () + "toShare.png";
	}
	
	public string getSuprisePhotoSavePath (int supriseIndex)
	{
		// Unlike photos, surprise files are named directly by the given index and do not rotate.
		// Saving again for the same index overwrites its file.
		string photoName = kSuprisePhotoSaveNamePre + supriseIndex + kPhotoSaveNameExt;
		
		Debug.Log ("getSuprisePhotoSavePath.photoName: " + photoName);
		
		return getPhotoSaveDir () + photoName;
	}
	
	public string getSupriseHeadSavePath (int supriseIndex)
	{
		string photoName = kSupriseHeadSaveNamePre + supriseIndex + kPhotoSaveNameExt;
		
		Debug.Log ("getSupriseHeadSavePath.photoName: " + photoName);
		
		return getPhotoSaveDir () + photoName;
	}
	
	public void setSupriseEffectInfo (SupriseEffectInfo info, int index)
	{
		Debug.Log ("setSupriseEffectInfo.pos: " + info.pos.ToString ());
		// All six values go to the same fixed keys on every call, so each call replaces what the
		// previous one stored.
		PlayerPrefs.SetString (supriseHeadPosKey, Vector3ToString (info.pos));
		PlayerPrefs.SetString (supriseHeadScaleKey, Vector3ToString (info.scale));
		PlayerPrefs.SetString (supriseHeadRotateKey, Vector3ToString (info.rotate));
		PlayerPrefs.SetString (supriseHeadPathKey, info.customHeadPath);
		PlayerPrefs.SetString(supriseEffectPathKey, info.effectPath);
		PlayerPrefs.SetString(supriseOriEffectPathKey, info.oriEffectPath);
		
		Debug.Log ("setSupriseEffectInfo.customHeadPath: " + info.customHeadPath);
		
	}
	
	/// <summary>
	/// Writes the text form of Vector3.ToString, but with every digit each component needs and a
	/// decimal point, never a comma, whatever the device's language.
	/// </summary>
	private string Vector3ToString (Vector3 vector3)
	{
		return "(" + vector3.x.ToString ("R", CultureInfo.InvariantCulture) + ", " + vector3.y.ToString ("R", CultureInfo.InvariantCulture)
			+ ", " + vector3.z.ToString ("R", CultureInfo.InvariantCulture) + ")";
	}

	/// <summary>
	/// Parses the text form of Vector3.ToString, for example "(0.6, 809, 585.2)". An empty string,
	/// which is what PlayerPrefs returns for a missing key, gives zero. Otherwise it expects three
	/// comma-separated floats with decimal points, whatever the device's language.
	/// </summary>
	private Vector3 Vector3FromString (string vector3string)//"(0.6, 809, 585.2)"
	{
		Debug.Log ("Vector3FromString.vector3string: " + vector3string);
		// If fewer than three parts remain after the split, the array indexing below throws
		// IndexOutOfRangeException. A part that is not a valid number makes float.Parse throw
		// FormatException.
		if (vector3string.Length <= 0) {
			return new Vector3 (0f, 0f, 0f);
		}
		// Trace for "(0.6, 809, 585.2)": removing the parentheses and spaces leaves
		// "0.6,809,585.2", which splits into three parts.
		vector3string = vector3string.Replace ("(", string.Empty);
		vector3string = vector3string.Replace (")", string.Empty);
		vector3string = vector3string.Replace (" ", string.Empty);
		char[] splitChar = {','};
		string[] vector3stringArray = vector3string.Split (splitChar);
		
		float x = float.Parse (vector3stringArray [0], CultureInfo.InvariantCulture);
		float y = float.Parse (vector3stringArray [1], CultureInfo.InvariantCulture);
		float z = float.Parse (vector3stringArray [2], CultureInfo.InvariantCulture);
		return new Vector3 (x, y, z);
	}
	
	public SupriseEffectInfo getSupriseEffectInfo (int index)
	{
		SupriseEffectInfo info;
		info = new SupriseEffectInfo ();
		// A vector key that was never written reads back as the zero vector. The three path fields
		// read back as empty strings.
		info.pos = Vector3FromString (PlayerPrefs.GetString (supriseHeadPosKey));
		Debug.Log ("getSupriseEffectInfo.pos: " + info.pos.ToString ());
		info.scale = Vector3FromString (PlayerPrefs.GetString (supriseHeadScaleKey));
		info.rotate = Vector3FromString (PlayerPrefs.GetString (supriseHeadRotateKey));
		info.customHeadPath = PlayerPrefs.GetString (supriseHeadPathKey);
		info.effectPath=PlayerPrefs.GetString(supriseEffectPathKey);
		info.oriEffectPath=PlayerPrefs.GetString(supriseOriEffectPathKey);
		
		Debug.Log ("getSupriseEffectInfo.customHeadPath: " + info.customHeadPath);
		
		return info;
	}

	public bool isSupriseUnlocked(int index){
		// A missing key reads as 0, so a surprise counts as unlocked only when exactly 1 was
		// stored.
		int unlocked=PlayerPrefs.GetInt(surpriseUnlockKey+index);
		if(unlocked==1){
			return true;
		}
		return false;
	}

	public void unlockSuprise(int index){
		PlayerPrefs.SetInt(surpriseUnlockKey+index,1);
	}
	
	public int getSurpriseIndex(){
		return PlayerPrefs.GetInt (surpriseIndexKey,0);
	}

	public void setSurpriseIndex(int index){
		// Only the upper bound is clamped: 9 is stored as 7, while a negative index is stored
		// unchanged.
		if(index>maxSurpriseIndex){
			index=maxSurpriseIndex;
		}
		PlayerPrefs.SetInt (surpriseIndexKey,index);
	}

	public System.Collections.Generic.List<string> listAllPhoto ()
	{
		System.Collections.Generic.List<string> photos = new System.Collections.Generic.List<string> ();
		int photoSavedIndex = getPhotoSavedIndex ();
		// Lists newest first. For a stored index of 3 the slots checked are 3, 2, 1, 0, then 9
		// down to 4. With nothing saved the index is -1, so this loop is skipped and the second
		// one checks 9 down to 0. Slots without a file are left out.
		for (int i=photoSavedIndex; i>=0; i--) {
			string photoPath = getPhotoSaveDir () + kPhotoSaveNamePre + i + kPhotoSaveNameExt;
			if (File.Exists (photoPath)) {
				photos.Add (photoPath);
			}
		}
		for (int j=kMaxPhoto-1; j>photoSavedIndex; j--) {
			string photoPath = getPhotoSaveDir () + kPhotoSaveNamePre + j + kPhotoSaveNameExt;
			if (File.Exists (photoPath)) {
				photos.Add (photoPath);
			}
		}
		return photos;
	}
	
	public System.Collections.Generic.List<NewFacePath> listAllNewFace ()
	{
		System.Collections.Generic.List<NewFacePath> newFaces = new System.Collections.Generic.List<NewFacePath> ();
		int newFaceSavedIndex = getNewFaceSavedIndex ();
		// Same newest-first walk as listAllPhoto, over 5 slots. A slot is listed if its icon file
		// exists; the other four images are not checked. Its typeIndex reads 0 when no filter was
		// stored.
		for (int i=newFaceSavedIndex; i>=0; i--) {
			string newFaceIconSaveName = kNewFaceIconSaveNamePre + i + kPhotoSaveNameExt;
			string newEarSaveName = kNewEarSaveNamePre + i + kPhotoSaveNameExt;
			string newEyeSaveName = kNewEyeSaveNamePre + i + kPhotoSaveNameExt;
			string newFaceSaveName = kNewFaceSaveNamePre + i + kPhotoSaveNameExt;
			string newNoseSaveName = kNewNoseSaveNamePre + i + kPhotoSaveNameExt;
			
			NewFacePath newFacePath;
			newFacePath.faceIcon = getPhotoSaveDir () + newFaceIconSaveName;
			newFacePath.ear = getPhotoSaveDir () + newEarSaveName;
			newFacePath.eye = getPhotoSaveDir () + newEyeSaveName;
			newFacePath.face = getPhotoSaveDir () + newFaceSaveName;
			newFacePath.nose = getPhotoSaveDir () + newNoseSaveName;
			newFacePath.typeIndex = PlayerPrefs.GetInt (kNewFaceSaveNamePre + i);
			if (File.Exists (newFacePath.faceIcon)) {
				newFaces.Add (newFacePath);
			}
		}
		for (int k=kMaxNewFace-1; k>newFaceSavedIndex; k--) {
			string newFaceIconSaveName = kNewFaceIconSaveNamePre + k + kPhotoSaveNameExt;
			string newEarSaveName = kNewEarSaveNamePre + k + kPhotoSaveNameExt;
			string newEyeSaveName = kNewEyeSaveNamePre + k + kPhotoSaveNameExt;
			string newFaceSaveName = kNewFaceSaveNamePre + k + kPhotoSaveNameExt;
			string newNoseSaveName = kNewNoseSaveNamePre + k + kPhotoSaveNameExt;
			
			NewFacePath newFacePath;
			newFacePath.faceIcon = getPhotoSaveDir () + newFaceIconSaveName;
			newFacePath.ear = getPhotoSaveDir () + newEarSaveName;
			newFacePath.eye = getPhotoSaveDir () + newEyeSaveName;
			newFacePath.face = getPhotoSaveDir () + newFaceSaveName;
			newFacePath.nose = getPhotoSaveDir () + newNoseSaveName;
			newFacePath.typeIndex = PlayerPrefs.GetInt (kNewFaceSaveNamePre + k);
			if (File.Exists (newFacePath.faceIcon)) {
				newFaces.Add (newFacePath);
			}
		}
		return newFaces;
	}

	//flash light open
	private string flashLightOpenedKey="FlashLightOpendKey";

	public bool flashLightOpened(){
		// True only when the shared key holds 1, which setFlashLightState also writes for eOn.
		// eAuto, stored as 2, reads as false here.
		return PlayerPrefs.GetInt (flashLightOpenedKey)==1;
	}

	public void setFlashLightOpened(bool opened){
		if (opened) {
			PlayerPrefs.SetInt(flashLightOpenedKey,1);
		}else{
			PlayerPrefs.SetInt(flashLightOpenedKey,0);
		}
	}

	public FlashlightState getFlashLightState(){
		// A missing key gives eOff. The stored int is cast without a range check, so any other
		// value becomes an unnamed FlashlightState.
		int flashLight = PlayerPrefs.GetInt (flashLightOpenedKey,(int)FlashlightState.eOff);
		return (FlashlightState)flashLight;
	}
	
	public void setFlashLightState(FlashlightState state){
		PlayerPrefs.SetInt (flashLightOpenedKey,(int)state);
	}
	
	/// <summary>
	/// Gets the Unity3d streamingAssets directory.
	/// </summary>
	/// <returns>The full path of the StreamingAssets directory.</returns>
	public string StreamingAssetsPath()
	{
		string path = string.Empty;

		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
			path = "file:///" + Application.dataPath + "/StreamingAssets";
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// iOS
			path = "file:///" + Application.dataPath + "/Raw";
		} else if (Application.platform == RuntimePlatform.Android) {
			// Android
			path="jar:file://" + Application.dataPath + "!/assets";
		} 

		return path;
	}
}
