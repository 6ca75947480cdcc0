/*
 * Tests analytics sending, the SQS client, an analytics event class and localization inside the
 * test process. Each test creates GameObjects and advances them with EngineHost frames through
 * Frames, which checks a condition after every frame. Each test destroys what it created and runs
 * one more frame so the destruction takes effect before the next test. Parallel runs are turned
 * off because the tests share EngineHost and static settings such as AmazonSQSCallbacks.ServiceURL
 * and the system language.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Amazon.SQS;
using AWSSDK.Examples;
using GameHostTests;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace GameServicesTests
{
    [CollectionDefinition(nameof(ServiceRulesTests), DisableParallelization = true)]
    public class ServiceRulesCollection
    {
    }

    // The rules E1 and E3 rest on, in this process: the analytics sender and SQS client run by the engine stand-in's frames, the localization manager.
    [Collection(nameof(ServiceRulesTests))]
    public class ServiceRulesTests
    {
        [Fact]
        public async Task AnEventSentBeforeTheSqsClientStartsIsQueuedAndSentAfter()
        {
            await using var server = await GameServer.Start();
            // Static setting, so every SQS client in the process sends to the local server.
            AmazonSQSCallbacks.ServiceURL = server.Url;
            var go = new GameObject("Analytics");
            go.AddComponent<SQSExample>().ProdQueueURL = server.Url + "000000000000/prod-event-forwarder";
            // SendEvent is called on the same frame the components are added, before any frame has
            // run for the SQS client.
            go.AddComponent<AnalyticsEventSender>().SendEvent(null, Event("Early"));
            var requests = new List<string>();
            // Paths are collected across polls, and the test allows up to 20 seconds of frames for
            // the early event to arrive.
            Assert.True(Frames(() =>
            {
                requests.AddRange(server.Requests());
                return requests.Contains("event:Early");
            }, 20));
            Object.Destroy(go);
            EngineHost.RunFrame();
        }

        [Fact]
        public async Task AFailedPostIsRetriedOnlyOnTimeout_UpToTheConfiguredCount()
        {
            // Both counters are incremented on server threads and read with Volatile.Read from the
            // test thread.
            int slow = 0, failing = 0;
            await using var app = WebApplication.CreateBuilder().Build();
            app.Urls.Add("http://127.0.0.1:0");
            app.MapPost("/slow", async (HttpContext context) =>
            {
                Interlocked.Increment(ref slow);
                // The /slow endpoint never answers. The request ends only when the client aborts
                // it or the app stops, so disposing the app does not hang.
                await Task.WhenAny(Task.Delay(-1, context.RequestAborted), Task.Delay(-1, app.Lifetime.ApplicationStopping));
            });
            app.MapPost("/error", () =>
            {
                Interlocked.Increment(ref failing);
                return Results.StatusCode(500);
            });
            await app.StartAsync();
            var go = new GameObject("Analytics");
            var sender = go.AddComponent<AnalyticsEventSender>();
            // Private fields are set by reflection: a one-second timeout and at most two retries.
            Set(sender, "_timeout", 1f);
            Set(sender, "_maxRetryAmount", 2);
            // Expected counts: /slow gets 3 requests, the first try plus 2 retries after timeouts;
            // /error gets 1, because a 500 answer is not retried.
            foreach (var (path, count, requests) in new[] { ("slow", 3, (Func<int>)(() => Volatile.Read(ref slow))), ("error", 1, () => Volatile.Read(ref failing)) })
            {
                sender.eventsURL = app.Urls.First() + "/" + path;
                sender.SendEvent(Encoding.ASCII.GetBytes(Event(path)));
                Assert.True(Frames(() => requests() == count, 10));
                // The condition never holds, so this runs frames for a full 1.5 seconds to show
                // that no further request arrives.
                Frames(() => false, 1.5);
                Assert.Equal(count, requests());
            }
            Object.Destroy(go);
            EngineHost.RunFrame();
        }

        [Fact]
        public void APopupClosedEventReportsTheActionTaken()
        {
            Assert.Equal("Purchased", new AnalyticsEventPopupClosed { PopupActionTaken = "Purchased" }.Data["PopupActionTaken"]);
        }

        [Fact]
        public void ChineseSystemLanguagesGetTheCnFile_BothFilesHoldEveryKeyTheGameAsksFor_AMissingKeyGetsTheFallback()
        {
            foreach (var (language, file) in new[] { (SystemLanguage.English, "EN"), (SystemLanguage.Chinese, "CN"), (SystemLanguage.ChineseSimplified, "CN"), (SystemLanguage.ChineseTraditional, "CN") })
            {
                EngineHost.SetSystemLanguage(language);
                var go = new GameObject("Localization");
                // Kept inactive so EN and CN are assigned before activation runs the component's
                // Awake and OnEnable.
                go.SetActive(false);
                var manager = go.AddComponent<LocalizationManager>();
                manager.EN = Asset("EN");
                manager.CN = Asset("CN");
                go.SetActive(true);
                Assert.Equal(file, manager.CurrentLanguage);
                foreach (var key in new[] { "Notification1", "Notification2", "Notification3", "TermsText" })
                {
                    // A value holds CJK ideographs exactly when the chosen file is CN.
                    Assert.Equal(file == "CN", Regex.IsMatch(manager.GetLocalizedValue(key), @"\p{IsCJKUnifiedIdeographs}"));
                }
                // Notification4 is in neither file, so the fallback text is returned.
                Assert.Equal("Localized text not found", manager.GetLocalizedValue("Notification4"));
                Object.Destroy(go);
            }
            // Restores English for the tests that follow.
            EngineHost.SetSystemLanguage(SystemLanguage.English);
            EngineHost.RunFrame();
        }

        // Runs frames, as the host does, until the condition holds or the seconds pass; whether it held.
        internal static bool Frames(Func<bool> until, double seconds)
        {
            // Sleeps 10 ms between frames and checks the condition after each one, so with 1.5
            // seconds it runs about 100 to 150 frames.
            for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds; Thread.Sleep(10))
            {
                EngineHost.RunFrame();
                if (until())
                {
                    return true;
                }
            }
            return false;
        }

        private static string Event(string name)
        {
            // Event payload as base64 of the UTF-8 JSON with the given event name and empty
            // properties.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"event\":\"" + name + "\",\"properties\":{}}"));
        }

        private static TextAsset Asset(string language)
        {
            // Walks up from the test output directory to its ancestors until
            // Resources/Localization/<language>.json exists. It throws if no ancestor has the
            // file.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var file = Path.Combine(dir.FullName, "Resources", "Localization", language + ".json");
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllText(file));
                }
            }
            throw new FileNotFoundException(language + ".json");
        }

        private static void Set(object target, string field, object value)
        {
            // GetField returns null for an unknown field name, so a wrong name fails with
            // NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
