/*
 * Runs the terminal Port against a pty, with the test playing the device through TerminalLink.
 * Send writes a framed command, Expect asserts that the port's next bytes are exactly one frame,
 * and WaitFor blocks until a named event has been recorded. Each test walks one bootloader
 * exchange step by step, so a frame sent out of turn fails an Expect. Transfer tests set
 * General_CommandTimeout on the shared ConfigManager.Instance; the timeout test lowers it and puts
 * it back afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using VELDANIA.Terminal.Communicator;
using Xunit;
using static VELDANIA.Tests.Terminal.TerminalLink;

namespace VELDANIA.Tests.Terminal
{
    /// <summary>
    /// The terminal's Port and its binary streams over a pty, with the test answering as the device.
    /// </summary>
    public class PortTests
    {
        [Fact]
        public void Connect_TextGoesBothWays_AndCrIsDroppedFromReceivedText()
        {
            using (var link = new TerminalLink())
            {
                Assert.Equal(PortStatus.Connected, link.Port.Status);

                link.Port.Write("hi\r\n");
                Assert.Equal("hi\r\n", Encoding.ASCII.GetString(link.Pty.ReadAll()));

                link.Pty.Write(Encoding.ASCII.GetBytes("ok\r\n"));
                // The CR of the device's reply is gone from the TextArrived text and only the LF
                // remains.
                Assert.True(link.WaitFor("Text:ok\n"));
            }
        }

        [Fact]
        public void Activate_SuspendsTelemetryThenEntersLoader_QueriesVersion_AndDeactivateResumes()
        {
            using (var link = new TerminalLink())
            {
                link.Port.Activate();
                // Each step waits for the device's BL_OK before the next frame: telemetry is
                // suspended first, then loader mode is entered.
                link.Expect(MessageCommand.TP_SuspendTelemetric);
                link.Send(MessageCommand.BL_OK);
                link.Expect(MessageCommand.TP_BLMode);
                link.Send(MessageCommand.BL_OK);
                // The version request follows because TerminalLink connects with
                // General_QueryVersionOnConnect set.
                link.Expect(MessageCommand.TP_VersionRequest);
                Assert.True(link.WaitFor("BLActivated"));
                Assert.Equal(PortStatus.Initialized, link.Port.Status);

                // The first two payload bytes give bootloader 1.4 and the next two firmware 2.17;
                // the remaining bytes are not checked here.
                link.Send(MessageCommand.BL_VersionResponse, 1, 4, 2, 17, 3, 2, 1, 0, 1, 1, 2, 5);
                Assert.True(link.WaitFor("BLVersionChanged"));
                Assert.Equal(new Version(1, 4), link.Port.BLVersion.Bootloader);
                Assert.Equal(new Version(2, 17), link.Port.BLVersion.Firmware);

                link.Port.Deactivate();
                // The status is back to Connected once the device's BL_OK for the resume has been
                // handled.
                link.Expect(MessageCommand.TP_ResumeTelemetric);
                link.Send(MessageCommand.BL_OK);
                Assert.True(link.WaitFor("BLDeactivated"));
                Assert.Equal(PortStatus.Connected, link.Port.Status);
            }
        }

        [Fact]
        public void ResetDevice_RaisesResetOnlyWhenTheDeviceConfirms()
        {
            using (var link = new TerminalLink())
            {
                link.Port.ResetDevice();
                link.Expect(MessageCommand.TP_Reset);
                // Within 300 ms of TP_Reset no Reset event may appear, since the device has not
                // confirmed yet.
                Assert.False(link.WaitFor("Reset", 300));

                link.Send(MessageCommand.BL_OK);
                Assert.True(link.WaitFor("Reset"));
            }
        }

        [Fact]
        public void Download_OfThreePages_WritesTheFileWithProgressAndSuccess()
        {
            // The 300 bytes make three 128-byte pages of 128, 128 and 44 bytes, so progress is
            // reported at 0, 128, 256 and 300.
            byte[] image = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[1000]);   // a longer old file must not keep its tail
            // The timeout is set on the shared ConfigManager.Instance, not on the configuration
            // the link connects with, and it stays set for later tests.
            ConfigManager.Instance.Values.General_CommandTimeout = 3000;
            using (var link = new TerminalLink())
            {
                link.AcceptDownloadTo(file);

                link.Send(MessageCommand.BL_BeginSend);
                link.Expect(MessageCommand.TP_OK);
                // The total length goes out as four bytes in BitConverter's byte order; the port
                // acknowledges it with the TP_OK read at the top of the loop.
                link.Send(MessageCommand.BL_SendLength, BitConverter.GetBytes(image.Length));
                for (int pos = 0; pos < image.Length; pos += 128)
                {
                    link.Expect(MessageCommand.TP_OK);
                    link.Send(MessageCommand.BL_Data, image.Skip(pos).Take(128).ToArray());
                }
                // This TP_OK answers the last page; the transfer ends with BL_EndSend and one more
                // TP_OK.
                link.Expect(MessageCommand.TP_OK);
                link.Send(MessageCommand.BL_EndSend);
                link.Expect(MessageCommand.TP_OK);

                Assert.True(link.WaitFor("Stopped"));
                // Start is filtered out, so only the order of the remaining events is compared.
                Assert.Equal(new[] { "Progress:0/300", "Progress:128/300", "Progress:256/300", "Progress:300/300", "Success", "Stop", "Stopped" },
                    link.Events.Where(n => n != "Start"));
                // The file holds exactly the 300 received bytes, so the 1000-byte old content was
                // truncated and not just overwritten at its start.
                Assert.Equal(image, File.ReadAllBytes(file));
            }
            File.Delete(file);
        }

        [Fact]
        public void Upload_OfThreePages_SendsThePagesWithProgressAndSuccess()
        {
            byte[] image = Enumerable.Range(0, 300).Select(i => (byte)(i * 11)).ToArray();
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, image);
            ConfigManager.Instance.Values.General_CommandTimeout = 3000;
            using (var link = new TerminalLink())
            {
                StartUpload(link, file);
                for (int pos = 0; pos < image.Length; pos += 128)
                {
                    // In an upload each page goes out only after the device's BL_OK, which is the
                    // reverse of a download, where the port answers each device frame.
                    link.Send(MessageCommand.BL_OK);
                    link.Expect(MessageCommand.TP_Data, image.Skip(pos).Take(128).ToArray());
                }
                // This BL_OK confirms the last 44-byte page and brings TP_EndSend; the expected
                // list below holds Progress:300/300 twice.
                link.Send(MessageCommand.BL_OK);
                link.Expect(MessageCommand.TP_EndSend);
                link.Send(MessageCommand.BL_OK);

                Assert.True(link.WaitFor("Stopped"));
                Assert.Equal(new[] { "Progress:0/300", "Progress:128/300", "Progress:256/300", "Progress:300/300", "Progress:300/300", "Success", "Stop", "Stopped" },
                    link.Events.Where(n => n != "Start"));
            }
            File.Delete(file);
        }

        /// <summary>
        /// The device asks for a file and, as the upload dialog does, the watched stream starts
        /// sending this one: returned once TP_BeginSend is on the line.
        /// </summary>
        private static UploadBinaryStream StartUpload(TerminalLink link, string file)
        {
            UploadBinaryStream stream = null;
            // The handler stores the stream in this local, and Watch below needs it set, so Watch
            // is called only after the port's TP_OK has been read.
            link.Port.UploadRequest += (s, e) => stream = link.Port.GetUploadFileStream();

            link.Send(MessageCommand.BL_UploadRequest);
            link.Expect(MessageCommand.TP_OK);
            link.Watch(stream);
            stream.Filename = file;
            stream.Start();

            // Returning only after TP_BeginSend lets callers start with the BL_OK that asks for
            // the first page.
            link.Expect(MessageCommand.TP_BeginSend);
            return stream;
        }

        [Fact]
        public void FrameWithBadChecksum_IsAnsweredWithTpAgain()
        {
            using (var link = new TerminalLink())
            {
                // A four-byte frame with length byte 4, no payload and a checksum byte of 0x00;
                // the port must answer it with TP_Again.
                link.Pty.Write(0xAA, (byte)MessageCommand.BL_OK, 0x04, 0x00);
                link.Expect(MessageCommand.TP_Again);
            }
        }

        [Fact]
        public void FrameAfterAHandlerThrew_IsStillParsed()
        {
            using (var link = new TerminalLink())
            {
                // This handler is subscribed after TerminalLink's own Reset handler, so the event
                // is still recorded before this one throws.
                link.Port.Reset += (s, e) => { throw new InvalidOperationException("handler"); };
                link.Port.ResetDevice();
                link.Expect(MessageCommand.TP_Reset);
                link.Send(MessageCommand.BL_OK);
                Assert.True(link.WaitFor("Reset"));

                link.Send(MessageCommand.BL_VersionResponse, 1, 4, 2, 17, 3, 2, 1, 0, 1, 1, 2, 5);
                Assert.True(link.WaitFor("BLVersionChanged"));
            }
        }

        [Fact]
        public void Upload_SendsTheNextPageOnlyOnBlOk_NotOnResume_AndAlsoAfterARepeatRequest()
        {
            byte[] image = Enumerable.Range(0, 300).Select(i => (byte)(i * 11)).ToArray();
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, image);
            ConfigManager.Instance.Values.General_CommandTimeout = 3000;
            using (var link = new TerminalLink())
            {
                UploadBinaryStream stream = StartUpload(link, file);
                link.Send(MessageCommand.BL_OK);
                link.Expect(MessageCommand.TP_Data, image.Take(128).ToArray());

                // Paused and resumed with page 1 in flight: nothing more goes out until its BL_OK.
                link.Send(MessageCommand.BL_Pause);
                link.Send(MessageCommand.BL_Resume);
                // 500 ms of silence shows that BL_Resume alone does not release page 2.
                Assert.Empty(link.Pty.ReadAll(500));

                // A garbled reply: after the drain the terminal asks again, and the repeated BL_OK
                // confirms page 1.
                link.Pty.Write(Encoding.ASCII.GetBytes("#"));
                link.Expect(MessageCommand.TP_Again);
                link.Send(MessageCommand.BL_OK);
                link.Expect(MessageCommand.TP_Data, image.Skip(128).Take(128).ToArray());
                stream.Abort();
            }
            File.Delete(file);
        }

        [Fact]
        public void Download_StoppedWhileDraining_AsksForNoRepeat()
        {
            string file = Path.GetTempFileName();
            ConfigManager.Instance.Values.General_CommandTimeout = 3000;
            using (var link = new TerminalLink())
            {
                link.AcceptDownloadTo(file);
                link.Send(MessageCommand.BL_BeginSend);
                link.Expect(MessageCommand.TP_OK);

                link.Pty.Write(Encoding.ASCII.GetBytes("#"));
                System.Threading.Thread.Sleep(300);   // the stray byte is read alone: the drain starts
                link.Send(MessageCommand.BL_Error);
                Assert.True(link.WaitFor("Stopped"));
                // After BL_Error stops the download, no TP_Again for the garbled byte may follow
                // within 1500 ms.
                Assert.Empty(link.Pty.ReadAll(1500));
            }
            File.Delete(file);
        }

        [Fact]
        public void Download_WhenTheDeviceFallsSilent_TimesOutAndFreesThePort()
        {
            string file = Path.GetTempFileName();
            ConfigManager.Instance.Values.General_CommandTimeout = 300;
            using (var link = new TerminalLink())
            {
                link.AcceptDownloadTo(file);

                link.Send(MessageCommand.BL_BeginSend);
                link.Expect(MessageCommand.TP_OK);

                Assert.True(link.WaitFor("Stopped"));
                Assert.Equal(new[] { "Timeout", "Stop", "Stopped" }, link.Events.Where(n => n != "Start"));
                // A byte written after the stop reaches the pty, which shows that the stream has
                // given the port back for plain text.
                link.Port.Write("x");
                Assert.Equal("x", Encoding.ASCII.GetString(link.Pty.ReadAll()));
            }
            // Puts back the value the other transfer tests use, since the setting lives on the
            // shared instance.
            ConfigManager.Instance.Values.General_CommandTimeout = 3000;
            File.Delete(file);
        }

        [Fact]
        public void Disconnect_AfterTheDeviceWentAway_StillClosesThePort()
        {
            // No using: the device side is closed here already, and Dispose would close it again.
            var link = new TerminalLink();
            link.Pty.Dispose();

            link.Port.Disconnect();

            // No file descriptor of this process may still point at the slave, so Disconnect
            // closed the port even though the device side was gone.
            Assert.False(link.Pty.SlaveIsOpenHere());
        }
    }
}
