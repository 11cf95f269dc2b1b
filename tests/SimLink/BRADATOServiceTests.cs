/*
 * Runs BRADATOService against an in-process HTTPS server. It checks that a recording arrives with
 * its title and stop, that an event arrives with its recording name, description and timestamp,
 * and that the streaming port is read. With no address set, nothing must be sent. xunit creates a
 * new instance for each test, so the constructor starts a fresh server and Dispose stops it.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using EtcApiServer;
using Newtonsoft.Json.Linq;
using SimLink;
using Xunit;

namespace Tests
{
    /// <summary>
    /// BRADATOService against the etcapi stand-in, which serves HTTPS on loopback with a certificate made
    /// for the test; this process trusts that one certificate.
    /// </summary>
    public class BRADATOServiceTests : IDisposable
    {
        /// <summary>
        /// One certificate is made for the whole class, and the validation callback compares
        /// against it by hash.
        /// </summary>
        private static readonly X509Certificate2 certificate = Server.CreateCertificate();
        private readonly Server server = new Server(certificate, 0);
        /// <summary>
        /// The callback applies to the whole process, so the one in place before the test is kept
        /// here and put back in Dispose.
        /// </summary>
        private readonly RemoteCertificateValidationCallback previousValidation = ServicePointManager.ServerCertificateValidationCallback;

        public BRADATOServiceTests()
        {
            server.Start();
            // Only the test certificate is accepted, whatever chain errors it raises.
            ServicePointManager.ServerCertificateValidationCallback =
                (sender, presented, chain, errors) => presented.GetCertHashString() == certificate.GetCertHashString();
        }

        public void Dispose()
        {
            server.Stop();
            ServicePointManager.ServerCertificateValidationCallback = previousValidation;
        }

        [Fact]
        public void EventReachesTheServerWithTheRecordingNameAndSecondsSinceTheStart()
        {
            BRADATOService service = new BRADATOService { ETCIPAddress = "127.0.0.1:" + server.Port };

            Stopwatch sinceStart = Stopwatch.StartNew();
            service.StartRecording("Case 1 & 2");
            // Sleeping just over a second makes the event's timestamp at least 1. secondsAtMost is
            // read after the event and truncated, and it is the upper bound: with 1.4 s elapsed,
            // the timestamp must be exactly 1.
            Thread.Sleep(1100);
            service.LogEvent("Heart Rate = 80", false);
            int secondsAtMost = (int)sinceStart.Elapsed.TotalSeconds;
            service.StopRecording();
            // An event after StopRecording must not reach the server, which the single-event check
            // below enforces.
            service.LogEvent("After the stop", false);

            Recording recording = Assert.Single(server.Recordings);
            Assert.Equal("Case 1 & 2", recording.Title);
            Assert.True(recording.Stopped);
            Assert.False(service.isRecording);
            JObject logged = JObject.Parse(Assert.Single(server.Events));
            // bname carries the recording's Name, which is checked apart from the Title given to
            // StartRecording.
            Assert.Equal(recording.Name, (string)logged["bname"]);
            Assert.Equal("Heart Rate = 80", (string)logged["eventDescription"]);
            Assert.InRange((int)logged["timestamp"], 1, secondsAtMost);
        }

        [Fact]
        public void StreamingPortIsReadFromTheServer()
        {
            server.StreamingPort = 5004;
            BRADATOService service = new BRADATOService { ETCIPAddress = "127.0.0.1:" + server.Port };

            Assert.Equal(5004, service.GetStreamingDestinationPort());
        }

        // The main window sets "" when the address box holds no valid address (ScreenCaptureService.GetURL
        // answers null); every call is then a no-op.
        [Fact]
        public void WithoutServerAddressNothingIsSentOrRecorded()
        {
            BRADATOService service = new BRADATOService { ETCIPAddress = new ScreenCaptureService().GetURL("") ?? "" };

            service.StartRecording("Case 1");
            service.LogEvent("Heart Rate = 80", false);
            service.StopRecording();

            Assert.False(service.isRecording);
            // 13250 is what the service answers when it has no server to ask.
            Assert.Equal(13250, service.GetStreamingDestinationPort());
            Assert.Empty(server.Recordings);
            Assert.Empty(server.Events);
        }
    }
}
