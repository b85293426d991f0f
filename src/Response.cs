/*
 * Wraps an HTTP.Request in read-only fields, copying its exception and, if a response exists, its
 * text and bytes. A null request leaves all three null.
 */
using System;
using UnityEngine;

public class Response
{
    private string _body;
    private byte[] _data;
    private Exception _exception;

    public Response(HTTP.Request request)
    {
        if (request != null)
        {
            Exception = request.exception;

            if (request.response != null)
            {
                Body = request.response.Text;
                Data = request.response.Bytes;
            }
        }
    }

    public string Body
    {
        get { return _body; }
        private set { _body = value; }
    }

    public byte[] Data
    {
        get { return _data; }
        private set { _data = value; }
    }

    public Exception Exception
    {
        get { return _exception; }
        private set { _exception = value; }
    }
}
