/*
 * Carries the parameters of one chat server request and the data returned for it.
 * GenericRequestState keeps the request type, HTTP method, REST path, body, callback, reference
 * data and attempt count behind getters. ChatServerData pairs such a state with the raw response
 * text and a success flag.
 */
using System;

namespace Cyletix.Chat
{
	public class ChatServerData
	{
		public GenericRequestState state;
		
		public string data; // the returned json server response
		
		public bool success;
	}
	
    public class GenericRequestState
    {   
		private Session.RequestType type;

		private object referenceData;

        private string restPath;

        private System.Action<object> callback;

        private string data;

        /// <summary>
        /// Starts at the retries argument rather than zero; only anotherAttempt changes it, adding
        /// one per call.
        /// </summary>
        private int numberOfAttempts;

        private string channelId;

        private string method;


        /// <summary>
        /// data defaults to null for requests that send no body.
        /// </summary>
        public GenericRequestState(Session.RequestType type, string inmethod, string restPath, System.Action<object> cb, int retries,  object referenceData, string data = null)
        {
            this.type = type;
			this.referenceData = referenceData;
            this.restPath = restPath;
            this.callback = cb;
            this.data = data;
            this.method = inmethod;
            this.numberOfAttempts = retries;
        }


        public System.Action<object> getCallback()
        {
            return this.callback;
        }

        public string getData()
        {
            return this.data;
        }

        public string getMethod()
        {
            return this.method;
        }

        public int getNumberOfAttempts()
        {
            return this.numberOfAttempts;
        }


        public object getReferenceData()
        {
            return this.referenceData;
        }

        public Session.RequestType getRequestType()
        {
            return this.type;
        }

        public string getRestPath()
        {
            return this.restPath;
        }

        public void anotherAttempt()
        {
            this.numberOfAttempts++;
        }

    }

}
