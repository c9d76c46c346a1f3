/*
 * Removes every Parse user whose score is 0, repeating until a count finds none. Awake logs the
 * current user's id and counts them, and a nonzero count starts a find. Its callback stores the
 * users and sets received, Update then starts the deleting coroutine, and the last delete to
 * answer triggers another count.
 */
using UnityEngine;
using Parse;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TestParse : MonoBehaviour {
    bool received;
    IEnumerable<ParseUser> users;
    int usersCount;

    void Awake()
    {
        Debug.Log("self id = " + ParseUser.CurrentUser.ObjectId);
        CountWithZeroScore();
    }

    // Update is called once per frame
    void Update ()
    {
        // Parse callbacks only set fields, and the coroutine is started here, from Update.
        if (received)
        {
            received = false;
            
            StartCoroutine(DeleteFoundUsers());
        }
    }

    void DeleteUsersWithZeroScore()
    {
        ParseUser.Query.WhereEqualTo("score", 0).FindAsync().ContinueWith(t =>
        {
            Debug.Log("Done: " + t.IsCompleted + t.IsFaulted + t.IsCanceled);

            if (!t.IsFaulted && !t.IsCanceled)
            {
                users = t.Result;
                // usersCount is taken before received is set, so the coroutine's countdown starts
                // from the full batch.
                usersCount = users.Count();
                received = true;
            }

        });
    }

    IEnumerator DeleteFoundUsers()
    {
        foreach (ParseUser user in users)
        {
            Debug.Log("delete = ");
            // Deletes each user, pacing requests 0.1 s apart.
            user.DeleteAsync().ContinueWith(t =>
            {
                Debug.Log("Delete done: " + user.Username);
                usersCount--;
                // usersCount is set from the find, so this recounts once every delete has answered.
                if (usersCount <= 0)
                {
                    Debug.Log("All done");
                    CountWithZeroScore();
                }
            });
            yield return new WaitForSeconds(0.1f);
        }
    }

    void CountWithZeroScore()
    {
        ParseUser.Query.WhereEqualTo("score", 0).CountAsync().ContinueWith(t =>
        {
            Debug.Log("Result = " + t.IsCanceled + t.IsCompleted + t.IsFaulted + t.Exception);

            // A faulted or cancelled count ends the cycle with nothing deleted.
            if (!t.IsFaulted && !t.IsCanceled)
            {
                Debug.Log("Count = " + t.Result);
                if (t.Result > 0)
                {
                    DeleteUsersWithZeroScore();
                }
            }
        });
    }
}
