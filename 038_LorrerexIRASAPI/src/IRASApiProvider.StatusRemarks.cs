/*
 * Turns a status code, passed as a string, into a fixed English remark describing what that
 * HTTP-style status means. The method is a private helper within a partial class and keeps no
 * state, so the same code always yields the same text.
 */
namespace Lorrerex.IRASAPI
{
    public partial class IRASApiProvider
    {
        string GetRemarksByStatusCode(string code)
        {
            // This default is returned for every code that has no case, not only an empty one:
            // "404", "" and null all come back as "Status code is empty."
            string msg = "Status code is empty.";
            // Cases compare whole strings exactly, so " 200" or "200.0" miss every case and fall
            // through to the default.
            switch (code)
            {
                case "200":
                    msg = "The request completed successfully.";
                    break;
                case "204":
                    msg = "The server has fulfilled the request, but there is no new information to send back.";
                    break;
                case "301":
                    msg = "The requested service has been assigned to a new permanent Uniform Resource Identifier (URI), and any future references to this service should be done using one of the returned URIs.";
                    break;
                case "302":
                    msg = "The requested service resides temporarily under a different URI.";
                    break;
                case "304":
                    msg = "The requested did not make any modification.";
                    break;
                case "400":
                    msg = "The request could not be processed by the server due to invalid inputs.";
                    break;
                case "401":
                    msg = "The requested service requires user authentication/authorisation.";
                    break;
                case "410":
                    msg = "The requested service is no longer available at the server, and no forwarding address is known.";
                    break;
                case "413":
                    msg = "The server cannot process the request because the submitted entity is larger than the server is able to process.";
                    break;
                case "500":
                    msg = "The server encountered an unexpected condition that prevented it from fulfilling the request.";
                    break;
            }

            return msg;
        }
    }
}
