/*
 * Calls a Parse cloud function with a fixed set of string parameters at Start and logs the
 * outcome. It logs either the errors of a faulted or cancelled task or the keys and values of the
 * first returned user.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System;
using System.Collections.Generic;

public class parseTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
		var test = new Dictionary<string, object>();
		test.Add("username","123456789");
		test.Add("skip", "300");
		test.Add("limit", "50");
		test.Add("mode", "1");
      ParseCloud.CallFunctionAsync<IEnumerable<object>>("getUsers", test).ContinueWith(t => {
			if (t.IsFaulted || t.IsCanceled) {
				foreach (var e in t.Exception.InnerExceptions) {
					Debug.LogError(e.Message);
				}
			} else {
				var result = t.Result;
				
				var ttt = new List<ParseUser>();
				foreach ( var newUser in result ){
					try{
					
					// A result that is not a ParseUser throws InvalidCastException, which is
					// caught and logged below.
					ParseUser parseObject = (ParseUser)newUser;
					
					
					foreach ( var str in parseObject.Keys )
						Debug.Log( str + " = " + parseObject[str] );
					}catch ( Exception e ){
						Debug.LogError( e.Message );
					}
					
					// The break stops after the first result, so at most one user is logged.
					break;
				}
			}
		});
	}
	
	// Update is called once per frame
	void Update () {
	}
}
