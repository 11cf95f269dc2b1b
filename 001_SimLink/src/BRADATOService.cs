/*
 * Talks to a recording server at ETCIPAddress over HTTPS: it asks for a streaming port, starts and
 * stops a recording, and posts event entries into the running recording. StartRecording stores the
 * identifier the server returns and the local start time. LogEvent sends only while isRecording is
 * true, stamping each entry with whole seconds since that start. Every call does nothing, or
 * returns the default port, while ETCIPAddress is empty. When a recording request fails with an
 * exception the method catches, a message is written to the console and isRecording is still
 * updated.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Script.Serialization;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace SimLink
{
    /// <summary>
    /// Shape of the JSON body posted by LogEvent; Json.NET serializes these property names as they
    /// are, so they become the field names the server receives.
    /// </summary>
    class BRADATOEvent
    {
        public string bname { get; set; }
        /// <summary>
        /// Whole seconds since StartRecording, not an absolute time.
        /// </summary>
        public int timestamp { get; set; }
        public string eventId { get; set; }
        public string eventListId { get; set; }
        public string eventTitle { get; set; }
        public string eventDescription { get; set; }
        public string icon { get; set; }
        public string color { get; set; }
    }
    
    class BRADATOService
    {
        public string ETCIPAddress = "";


        /// <summary>
        /// Value of the data field returned by StartRecording, sent back with each logged event; it
        /// keeps its previous value, or null, if that request fails.
        /// </summary>
        private string bname;
        /// <summary>
        /// Set by StartRecording even when its request fails, so LogEvent timestamps still count
        /// from that moment.
        /// </summary>
        private DateTime startTime;
        public bool isRecording = false;

        public BRADATOService()
        { }

        /// <summary>
        /// Returns 13250 when no address is set; otherwise returns the server's response body
        /// parsed as an integer. No exception is caught here, so a network error or a non-numeric
        /// body reaches the caller.
        /// </summary>
        public int GetStreamingDestinationPort()
        {
            int streamingPort = 13250;
            if (ETCIPAddress != "")
            {

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://" + ETCIPAddress + "/etcapi?api=706");
                httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip;
                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (Stream responseStream = httpResponse.GetResponseStream())
                    {
                        using (StreamReader responseReader = new StreamReader(responseStream))
                        {
                            streamingPort = int.Parse(responseReader.ReadToEnd());
                        }
                    }
                }
            }
            return streamingPort;

        }


        public void StartRecording(string title = "")
        {
            if (ETCIPAddress != "")
            {
                string url = "https://" + ETCIPAddress + "/etcapi?api=704";
                // An empty title leaves the parameter out; a title such as "Case 1" is
                // percent-encoded to Case%201 before being appended.
                if (title.Length > 0)
                {
                    String titleEncoded = Uri.EscapeDataString(title);
                    url += "&videoTitle=" + titleEncoded;
                }

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip;
                try
                {
                    using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                    {
                        using (Stream responseStream = httpResponse.GetResponseStream())
                        {
                            using (StreamReader responseReader = new StreamReader(responseStream))
                            {
                                string json = responseReader.ReadToEnd();
                                var serializer = new JavaScriptSerializer();
                                object dict = serializer.DeserializeObject(json);
                                // The body must be a JSON object with a data member; any other
                                // shape throws here and is caught below, leaving bname unchanged.
                                Dictionary<string, object> theData = (Dictionary<string, object>)dict;
                                bname = theData["data"].ToString();
                            }
                        }
                    }
                }
                catch
                {
                    Console.WriteLine("Cannot write to BRADATO at " + ETCIPAddress);
                }

                // Runs whether or not the request succeeded, so isRecording becomes true even when
                // the server could not be reached.
                this.startTime = DateTime.Now;
                isRecording = true;
            }
        }

        public void StopRecording()
        {
            if (ETCIPAddress != "")
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://" + ETCIPAddress + "/etcapi?api=705");
                httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip;
                try
                {
                    using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                    {
                        using (Stream responseStream = httpResponse.GetResponseStream())
                        {
                            using (StreamReader responseReader = new StreamReader(responseStream))
                            {
                                string stopRecordingStatus = responseReader.ReadToEnd();
                            }
                        }
                    }
                }
                catch (WebException)
                {
                    Console.WriteLine("Cannot write to BRADATO at " + ETCIPAddress);
                }

                // Cleared after the request even if it failed with a WebException, so LogEvent
                // stops sending.
                isRecording = false;
            }
        }

        public void LogEvent(string text, bool isGaumard)
        {
            // Returns without any request unless a recording is active and an address is set.
            if (isRecording)
            {
                if (ETCIPAddress != "")
                {

                    TimeSpan elapsed = DateTime.Now - this.startTime;
                    // Truncated toward zero: 90.9 seconds after StartRecording becomes timestamp
                    // 90.
                    int elapsedSeconds = (int)elapsed.TotalSeconds;

                    // Only the description and timestamp vary between calls; the ids, title, icon
                    // and color are fixed values.
                    BRADATOEvent logEvent = new BRADATOEvent
                    {
                        timestamp = elapsedSeconds,
                        bname = this.bname,
                        eventDescription = text,
                        eventId = "15d74f0a-11b9-4d09-8ee2-1cb8dc926351",
                        eventListId = "15c82b92-ff4f-4d62-8559-3304b369857f",
                        eventTitle = "Manikin Event",
                        icon = "procedures",
                        color = "red-4"
                    }; 

                    string postData =  JsonConvert.SerializeObject(logEvent);
                    // ContentLength must be the UTF-8 byte count rather than the character count,
                    // since these bytes are what is written to the request stream.
                    byte[] postDataBytes = Encoding.UTF8.GetBytes(postData);

                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://" + ETCIPAddress + "/etcapi?api=22");
                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/json";
                    httpWebRequest.ContentLength = postDataBytes.Length;
                    httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip;
                    try
                    {

                        // The body is written and its stream closed before GetResponse, which
                        // sends the request and waits for the reply.
                        using (var requestStream = httpWebRequest.GetRequestStream())
                            requestStream.Write(postDataBytes, 0, postDataBytes.Length);

                        using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                        {
                            using (Stream responseStream = httpResponse.GetResponseStream())
                            {
                                using (StreamReader responseReader = new StreamReader(responseStream))
                                {
                                    string logEventStatus = responseReader.ReadToEnd();
                                }
                            }
                        }

                    }
                    catch (WebException)
                    {
                        Console.WriteLine("Cannot write to BRADATO at " + ETCIPAddress);
                    }
                }
            }
        }
    }
}
