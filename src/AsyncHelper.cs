/*
 * Wraps UnityWebRequest GET and POST calls as awaitable Tasks that parse the response body into T
 * with JsonUtility. Each public method awaits a private task that returns (status, value, body).
 * The public method then reorders that into (value, status) and drops the body. Only a successful
 * transport result with HTTP 200 is parsed. Any other outcome returns 400 together with the
 * exitClass that was passed in, unchanged.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using Thirdweb;
using UnityEngine.UI;
using System.Threading.Tasks;



public class AsyncHelper
{
   public  async Task<(T,int)> PostReq<T>(string url,T exitClass,WWWForm form)
    {
        Debug.Log("111111111111111111111111111111111111111111111111111111");

        // PostTask makes the request on the calling (main) thread; awaiting it yields the finished
        // tuple, so Item1 and Item2 here are taken from it.
        var response = await PostTask<T>(url,exitClass,form);
       
       Debug.Log("222222222222222222222222222222222222222222222222222222");
        // Item2 is the parsed or passed-in object and Item1 is the status code. The caller gets
        // (value, status), and the raw body text is not returned.
        return (response.Item2,response.Item1);
    }


    public async Task<(T,int)> GetReq<T>(string url,T exitClass)
    {
        var response = await GetTask<T>(url,exitClass);
        return (response.Item2,response.Item1);
    }


    //============================================================================

   
     private async Task<(int,T,string)> GetTask<T>(string url,T exitClass)
    {
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
            UnityWebRequestAsyncOperation Operation = webRequest.SendWebRequest();
            // Task.Yield hands control back once per loop pass while the request is in flight. The
            // loop ends once Unity marks the operation done, whether it succeeded or failed.
            while (!Operation.isDone)
            {
               await Task.Yield();
            }


            if (webRequest.result == UnityWebRequest.Result.Success)
            {

                int statusCode =(int) webRequest.responseCode;
                // A successful result with any other code, such as 201 or 204, also falls through
                // to the 400 fallback below.
                if(statusCode == 200)
                {
                    string responseData = webRequest.downloadHandler.text; 
                    // JsonUtility needs T to be a serializable type whose fields match the JSON
                    // keys. exitClass is replaced by a new object, not filled in place.
                    exitClass = JsonUtility.FromJson<T>(responseData);
                    return (statusCode,exitClass,responseData);
                }

            }

            // The 400 here is a fixed value, not the server's real status code. A network failure
            // and a 500 response produce the same result.
            return (400,exitClass,"There is An Error Check The Creds");
    }


     private async Task<(int,T,string)> PostTask<T>(string url,T exitClass,WWWForm form)
    {
        Debug.Log("33333333333333333333333333333333333333333333333333333");
        using UnityWebRequest webRequest = UnityWebRequest.Post(url,form);
            // The form is sent as the request body. The using declaration disposes the request
            // when the method returns, after the body text has been read.
            UnityWebRequestAsyncOperation Operation = webRequest.SendWebRequest();

            Debug.Log("444444444444444444444444444444444444444444444444444444");
            while (!Operation.isDone)
            {
               await Task.Yield();
            }

        Debug.Log("5555555555555555555555555555555555555555555555555555555");
            if (webRequest.result == UnityWebRequest.Result.Success)
            {

                int statusCode =(int) webRequest.responseCode;
                if(statusCode == 200)
                {
                    string responseData = webRequest.downloadHandler.text; 
                    exitClass = JsonUtility.FromJson<T>(responseData);
                    return (statusCode,exitClass,responseData);
                }

            }

            return (400,exitClass,"There is An Error Check The Creds");
    }

}
