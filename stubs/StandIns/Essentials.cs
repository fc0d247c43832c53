// Stand-in for the phone's browser and mail app behind Xamarin.Essentials' Launcher and Email:
// each prints what it was asked to open or compose.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"(browser) opens {uri}");
            return Task.CompletedTask;
        }
    }

    public enum EmailBodyFormat
    {
        PlainText,
        Html
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public EmailBodyFormat BodyFormat { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine($"(mail) composes to {string.Join(", ", message.To)}, subject \"{message.Subject}\", {message.BodyFormat}");
            return Task.CompletedTask;
        }
    }
}
