/*
 * Answers GET requests sent to this handler with status 200, "OK" and a fixed text body.
 */
using HTTP.Server;


public class HelloWorldHandler : HttpRequestHandler
{
	public override void GET(HTTP.Request request)
	{
		HTTP.Response response = request.response;
		response.status = 200;
		response.message = "OK";
		response.Text = "Hello, World!";
	}
}
