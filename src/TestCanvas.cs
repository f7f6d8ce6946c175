/*
 * Test screen that starts each server request from its input fields and shows the reply once it
 * arrives. Each button method builds a descriptor from the UI values, keeps it in a field and
 * hands it to the PHPWrapper found at start. Update checks those fields every frame and, when one
 * is done, writes its result to the matching label and clears the field. A helper shows the
 * SHA-256 hex form of typed text.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class TestCanvas : MonoBehaviour 
{
	[Header("Login")]
	public InputField txt_loginUsername;
	public InputField txt_loginPw;
	public Text lbl_loginresult;

	[Header("Get Film By Date")]
	public InputField txt_GetFilmByDateYear;
	public InputField txt_GetFilmByDateMonth;
	public Text lbl_GetFilmByDate;
	
	[Header("Add New Film")]
	public InputField txt_AddFilmName;
	public InputField txt_AddFilmYear;
	public InputField txt_AddFilmMonth;
	public Toggle txt_AddFilmWithRating;
	public Dropdown txt_AddFilmRating;
	public Text lbl_AddFilm;


	[Header("Rate Film")]
	public InputField txt_RateFilmId;
	public Dropdown txt__RateFilmValue;
	public Text lbl_RateFilm;


	[Header("SHA256")]
	public InputField txt_SHAClearText;
	public InputField lbl_SHA;


	public PHPWrapper.LoginDesc  Logindesc = null;
	public PHPWrapper.GetFilmByDateDesc GetFilmDesc = null;
	public PHPWrapper.AddFilmDesc AddFilmDesc = null;
	public PHPWrapper.RateFilmDesc rateFilmDesc = null;

	PHPWrapper php;
	

	void Start() 
	{
		// Takes the first PHPWrapper in the scene; with none, php stays null and every request
		// method throws.
		php = FindObjectOfType<PHPWrapper>();
	}

	void Update()
	{

		// Clearing the field after showing the result makes each reply appear once; starting a new
		// request replaces the field, so an earlier unfinished one is never shown.
		if(Logindesc != null && Logindesc.done == true)
		{
			lbl_loginresult.text = Logindesc.correct.ToString();
			Logindesc = null;
		}


		if(GetFilmDesc != null && GetFilmDesc.done == true)
		{
			lbl_GetFilmByDate.text = GetFilmDesc.text;
			GetFilmDesc = null;
		}


		if (rateFilmDesc != null && rateFilmDesc.done == true)
		{
			lbl_RateFilm.text = rateFilmDesc.text;
			rateFilmDesc = null;
		}


		if (AddFilmDesc != null && AddFilmDesc.done == true)
		{
			lbl_AddFilm.text = AddFilmDesc.text;
			AddFilmDesc = null;
		}	
	}




	// ================================================================================================
	// login
	// ================================================================================================
	public void Login()
	{	
		// The password is sent only as its SHA-256 hex digest. The inputs can be cleared right
		// after the call because the descriptor already holds the strings.
		Logindesc = new PHPWrapper.LoginDesc(txt_loginUsername.text, Hash.getHashSha256(txt_loginPw.text));
		php.AsyncLogin (Logindesc);


		// cleanup input
		txt_loginUsername.text = string.Empty;
		txt_loginPw.text = string.Empty;
	}





	// ================================================================================================
	// GetFilmByDate
	// ================================================================================================
	public void GetFilmByDate()
	{
		GetFilmDesc = new PHPWrapper.GetFilmByDateDesc(txt_GetFilmByDateYear.text, txt_GetFilmByDateMonth.text);
		php.AsyncGetFilmByDate (GetFilmDesc);
	}






	// ================================================================================================
	// AddFilm
	// ================================================================================================
	public void AddFilm()
	{
		// The dropdown value is the zero-based index of the chosen option and becomes the rating
		// sent after the film is added.
		AddFilmDesc = new PHPWrapper.AddFilmDesc(txt_AddFilmName.text, txt_AddFilmYear.text, txt_AddFilmMonth.text, txt_AddFilmWithRating.isOn, txt_AddFilmRating.value);
		php.AsyncAddFilm (AddFilmDesc);
	}




	// ================================================================================================
	// RateFilm
	// ================================================================================================
	public void RateFilm()
	{		
		// Id text that is not a whole number throws here, before any request starts.
		rateFilmDesc = new PHPWrapper.RateFilmDesc(Convert.ToInt32(txt_RateFilmId.text), txt__RateFilmValue.value);

		php.AsyncRateFilm (rateFilmDesc);
	}






	// ================================================================================================
	// HELPER
	// ================================================================================================

	public void GenerateSHA()
	{
		lbl_SHA.text = Hash.getHashSha256 (txt_SHAClearText.text);
	}

}
