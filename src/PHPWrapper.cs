/*
 * Sends the watchlist requests as form POSTs to server scripts and reports each outcome through a
 * descriptor object that the caller keeps and polls. Each public Async method stores the script
 * URL in the descriptor, builds its form fields and starts AsyncPostRequest, which posts, stores
 * the reply text, runs an optional callback coroutine and then sets done. Login is the only
 * request that stores the session cookie from the reply, and headerId sends that cookie with every
 * later request. Adding a film with a rating chains a second post to the rating script once the
 * server returns the new film's id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;



public class PHPWrapper : MonoBehaviour 
{
	// URL zu den Skripten
	public string scriptUrl = "https://films.example/watchlist/queries/";
	/// <summary>
	/// Each script URL is built from scriptUrl at call time, so changing that field in the
	/// inspector moves all four.
	/// </summary>
	string WWWLOGIN => scriptUrl + "login.php";
	string WWWGETFILMBYDATE => scriptUrl + "getFilmByDate.php";
	string WWWRATEFILM => scriptUrl + "rateFilm.php";
	string WWWADDFILM => scriptUrl + "addFilm.php";

	/// <summary>
	/// Holds the reply text of whichever request finished last, shared by all requests.
	/// </summary>
	public string answer = String.Empty;


	// Für den login (SessionHeader)
	Dictionary<string, string> headerId = new Dictionary<string, string> ();


	/// <summary>
	/// Shared by caller and coroutine: done turns true only after the reply is stored and any
	/// callback has finished, so callers read text and the subclass results once done is set.
	/// </summary>
	public class PhpAsyncDesc
	{		
		public bool done = false;
		/// <summary>
		/// Only the add-film callback sets this.
		/// </summary>
		public bool success = false;
		public string text;
		public string link = string.Empty;
		public System.Object tag = null;
	}


	public class LoginDesc : PhpAsyncDesc
	{
		public string user;
		public string pw;
		/// <summary>
		/// Set by the login callback: true only when the reply is exactly 1.
		/// </summary>
		public bool correct;

		public LoginDesc(string user, string pw)
		{
			this.user = user;
			this.pw = pw;
		}
	}

	public class GetFilmByDateDesc : PhpAsyncDesc
	{
		public string year;
		public string month;

		public GetFilmByDateDesc(string year, string month)
		{
			this.year = year;
			this.month = month;
		}
	}

	public class RateFilmDesc : PhpAsyncDesc
	{
		public int id;
		public int value;

		public RateFilmDesc(int id, int value)
		{
			this.id = id;
			this.value = value;
		}
	} 

	public class AddFilmDesc : PhpAsyncDesc
	{
		public string filmName;
		public string year;
		public string month;
		public bool withRating;
		public int ratingValue;

		public AddFilmDesc(string filmName, string year, string month, bool withRating, int ratingValue)
		{
			this.filmName = filmName;
			this.year = year;
			this.month = month;
			this.withRating = withRating;
			this.ratingValue = ratingValue;
		}
	} 


	void Start() 
	{
	}

	void Update()
	{
	}


	// ================================================================================================
	// Login
	// ================================================================================================
	public void AsyncLogin(LoginDesc data)
	{
		// set url
		data.link = WWWLOGIN;

		Dictionary<string, string> fields = new Dictionary<string, string>()
		{
			{"user", data.user},
			{"pw", data.pw }
		};

		// Passing true makes this reply replace the stored session cookie.
		StartCoroutine (AsyncPostRequest<LoginDesc>(data, fields, LoginCallBack, true));
	}

	IEnumerator LoginCallBack(LoginDesc data)
	{
		// Any other reply, including an empty one, gives false.
		data.correct = data.text == "1";

		yield return null;
	}





	// ================================================================================================
	// GetFilmByDate
	// ================================================================================================
	public void AsyncGetFilmByDate(GetFilmByDateDesc data)
	{
		// set url
		data.link = WWWGETFILMBYDATE;

		Dictionary<string, string> fields = new Dictionary<string, string>()
		{
			{"year", data.year},
			{"pw", data.month }
		};

		StartCoroutine (AsyncPostRequest<GetFilmByDateDesc>(data, fields, GetFilmByDateCallBack, false));
	}

	IEnumerator GetFilmByDateCallBack(GetFilmByDateDesc data)
	{
		yield return null;
	}



	// ================================================================================================
	// RateFilm
	// ================================================================================================
	public void AsyncRateFilm(RateFilmDesc data)
	{
		// set url
		data.link = WWWRATEFILM;

		Dictionary<string, string> fields = new Dictionary<string, string>()
		{
			{"id", data.id.ToString()},
			{"value", data.value.ToString() }
		};

		StartCoroutine (AsyncPostRequest<RateFilmDesc>(data, fields));
	}




	// ================================================================================================
	// AddFilm
	// ================================================================================================
	public void AsyncAddFilm(AddFilmDesc data)
	{
		// set url
		data.link = WWWADDFILM;

		Dictionary<string, string> fields = new Dictionary<string, string>()
		{
			{"name", data.filmName},
			{"year", data.year },
			{"month", data.month }
		};

		StartCoroutine (AsyncPostRequest<AddFilmDesc>(data, fields, AddFilmCallBack));
	}

	IEnumerator AddFilmCallBack(AddFilmDesc data)
	{
		// check if answer is ok, 
		// IF there is a Rating -> then do also the rating 
		// return

		var answer = data.text.Split(';');


		// The reply must have exactly three parts separated by semicolons, with ok first and the
		// new film id third; for ok;x;42 the id is 42. Any other reply leaves success false.
		if(answer.Length == 3 && answer[0] == "ok")
		{
			if (data.withRating == false)
				data.success = true;
			else
			{
				// A third part that is not a number throws FormatException here.
				int filmId = System.Convert.ToInt32(answer[2]);

				// The nested request reuses this descriptor, so its reply replaces data.text and
				// it sets data.done itself.
				data.link = WWWRATEFILM;
				
				var fields = new Dictionary<string, string>()
				{
					{"id", filmId.ToString()},
					{"value", data.ratingValue.ToString() }
				};
				
				// Waits for the rating request; the film was added, so success is set as without
				// a rating.
				yield return StartCoroutine (AsyncPostRequest<AddFilmDesc>(data, fields));
				data.success = true;
			}


		}

		yield return null;
	}



	// ================================================================================================
	// PostRequest
	// ================================================================================================
	IEnumerator AsyncPostRequest<T>(T desc, Dictionary<string, string> fields, System.Func<T, IEnumerator> callBack = null, bool getSessionCookie = false) where T : PhpAsyncDesc
	{
		// add fields to form
		WWWForm form = new WWWForm();
		
		foreach (var key in fields.Keys)
			form.AddField(key, fields[key]);
	
		// create post request
		WWW postRequest = new WWW(desc.link, form.data, headerId);
		

		// wait for answer
		yield return postRequest;
		

		// A reply without Set-Cookie, such as a failed request, keeps the stored session.
		if (getSessionCookie == true && postRequest.responseHeaders.ContainsKey("SET-COOKIE"))
		{
			// get session header from browser
			string sessionId = postRequest.responseHeaders ["SET-COOKIE"].Split(';')[0];


			// Clearing first keeps a single Cookie entry, since Add would throw on a second one.
			// The split keeps only the name=value part, so sid=abc; path=/ becomes sid=abc.
			headerId.Clear();				
			headerId.Add("Cookie", sessionId);
			
		}
		
		
		// Stored before the callback runs so that callbacks can parse desc.text.
		answer = postRequest.text;
		desc.text = postRequest.text;
		

		// invoke callback
		if (callBack != null)
			yield return StartCoroutine (callBack(desc));
		


		// set done (for information by calling function)
		desc.done = true;

	}
}
