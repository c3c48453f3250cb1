/*
 * Sends a user's message by SMTP together with diagnostic details. YcU optionally saves a
 * screenshot of the main window, builds a body from assembly, about, device and command-status
 * information plus the user's text, and passes it to Email, which adds any existing files among
 * the screenshot, the ini file and the log file as attachments. Any exception in either method is
 * swallowed, so callers get no sign of failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using BelviVo;

namespace Wj
{
    /// <summary>
    /// Email from user
    /// </summary>
    public class q7I
    {
        public static void YcU(
            object Text,
            object Subject,
            bool AttachFiles
            )
        {
            try
            {
                // Stays null unless AttachFiles is set; Email skips null paths.
                string screenshotFile = null;
                if (AttachFiles)
                    BelviVo.Native.BitmapHelpers.jaj(((Eto.Forms.Window)QvxApp.MainWindow).Bounds, out screenshotFile);

                // If uV5() returns null, deviceId is null and its ToString() gives an empty string
                // in the body and subject.
                int? deviceId = QvxApp.AccountManager.uV5()?.DeviceId;

                string body =
                    HelperAssemblies.AllAssemblyInfos + Environment.NewLine + Environment.NewLine +
                    QvxApp.AboutInfo + Environment.NewLine + Environment.NewLine +
                    hHR.fIHj(26526) + deviceId.ToString() + Environment.NewLine +
                    hHR.fIHj(26548) + QvxApp.CommandManager._status + Environment.NewLine + Environment.NewLine +
                    (string)Text;

                string appVersion = HelperAssemblies.AssemblyName + hHR.fIHj(190) + HelperAssemblies.AssemblyVersionString;

                // The subject is a fixed prefix, the assembly name and version, the caller's
                // subject and the device id, joined by the same separator string.
                Email(
                    body,
                    hHR.fIHj(26578) + appVersion +
                    hHR.fIHj(25806) +
                    (string)Subject + hHR.fIHj(25806) +
                    deviceId.ToString(),
                    screenshotFile,
                    null
                    );
            }
            catch (Exception)
            {
            }
        }

        public static void bcp()
        {
            // Always throws.
            throw new Exception(hHR.fIHj(26618));
        }

        private static void Email(
            string mailtext,
            string subject,
            string attachment1,
            string attachment2
            )
        {
            try
            {
                var par = new List<string>
                {
                    hHR.fIHj(26642),
                    hHR.fIHj(26670),
                    hHR.fIHj(26704),
                    hHR.fIHj(26732)
                };
                using (SmtpClient smtp = new SmtpClient())
                using (MailMessage message = new MailMessage())
                {
                    Action<string> addAttachment = file =>
                    {
                        if (string.IsNullOrEmpty(file)) return;
                        if (File.Exists(file))
                        {
                            message.Attachments.Add(new Attachment(file));
                        }
                    };

                    // The list entries are used by position: 0 is the host, 1 and 2 the credential
                    // pair, and 3 is both recipient and sender.
                    smtp.Host = par[0];
                    // Port 587 with EnableSsl makes SmtpClient upgrade the connection with
                    // STARTTLS; Timeout is in milliseconds.
                    smtp.Port = 587;
                    smtp.EnableSsl = true;
                    smtp.Timeout = 10000;
                    smtp.UseDefaultCredentials = false;
                    smtp.Credentials = new NetworkCredential(par[1], par[2]);
                    message.To.Add(par[3]);
                    message.From = new MailAddress(par[3]);
                    message.Subject = subject;
                    message.Body = mailtext;
                    addAttachment(attachment1);
                    addAttachment(attachment2);
                    // Paths that are empty or do not exist are skipped silently.
                    addAttachment((string)QvxApp.QvxIni);
                    addAttachment(QvxApp.Diagnose.LogFile);
                    smtp.Send(message);
                }
                return;
            }
            catch (Exception){}
        }
    }
}
