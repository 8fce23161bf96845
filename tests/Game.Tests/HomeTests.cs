/*
 * Checks home-screen rules directly on their types, with no server. It covers server time strings
 * read as UTC plus nine hours and turned into Unix seconds, and remaining times measured from an
 * answer's server time. It also covers shop notices parsed from an answer, a drum roll's index
 * selection, and my-rotation periods judged against the header's server time. The drum roll's
 * coroutine is run to its end synchronously by IEnumeratorRunner, so no frames are stepped.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Home, decks and cards: the rules the screens rest on (server times, shop notices, the drum
    /// roll, my-rotation periods). The jobs that go through the server stand-in and UIManager are
    /// in HomeRoundTripTests.cs.
    /// </summary>
    public class HomeTests
    {
        [Fact]
        public void ServerTimeText_IsTakenAsUtcPlusNine()
        {
            // A server text nine hours ahead of UTC lands on the Unix second of midnight UTC that
            // day, and converting back gives a UTC-kind DateTime.
            DateTime serverText = DateTime.Parse("2020-01-01 09:00:00");
            Assert.Equal(1577836800d, ConvertTime.DateTimeToUnixTime(serverText));
            Assert.Equal(new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc), ConvertTime.UnixTimeToDateTime(1577836800));
            Assert.Equal("2020/01/01 00:00", ConvertTime.UnixTimeToDateTime(1577836800).ToUniversalTime().ToString("yyyy/MM/dd HH:mm"));
        }

        [Fact]
        public void RemainTime_CountsFromTheServerTimeOfTheAnswer()
        {
            double serverTime = ConvertTime.DateTimeToUnixTime(DateTime.Parse("2020-01-01 09:00:00"));
            // The end is two days and one hour after the server time: 49 × 3600 = 176400 seconds,
            // with one second of slack below, and the text shows only the 2 days.
            var twoDays = new RemainTime("2020-01-03 10:00:00", serverTime);
            Assert.InRange(twoDays.Second, 176399, 176400);
            Assert.Equal("2 days left", twoDays.GetShowText());
            // An end a day before the server time is over, yet its text still reads as one minute
            // left, as asserted.
            var over = new RemainTime("2019-12-31 09:00:00", serverTime);
            Assert.True(over.IsOver);
            Assert.Equal("1 min left", over.GetShowText());
        }

        [Fact]
        public void ShopNotification_ReadsEachShopAndLeavesMissingOnesEmpty()
        {
            // Only sleeve and card_pack are present, so leader skin and build deck must come back
            // with no appeal.
            JsonData answer = JsonMapper.ToObject(
                "{\"data_headers\":{\"servertime\":1577836800}," +
                "\"data\":{\"shop_notification\":{" +
                "\"sleeve\":{\"is_new\":true}," +
                "\"card_pack\":{\"is_campaign\":true,\"end_time\":\"2020-01-02 09:00:00\"}}}}");
            var notification = new ShopNotification();
            notification.SetShopNotification(answer);
            Assert.True(notification.AppealSleeve.IsNew);
            Assert.True(notification.AppealCardPack.NeedsCampaignDisplay);
            // end_time is one day after the servertime header, so 86400 seconds, with one second
            // of slack.
            Assert.InRange(notification.AppealCardPack.RemainTime.Second, 86399, 86400);
            Assert.False(notification.AppealLeaderSkin.HasAppeal);
            Assert.False(notification.AppealBuildDeck.HasAppeal);
            Assert.True(notification.HasAnyAppeal);

            // A second call with empty data clears the earlier appeals, so each call replaces the
            // notice state rather than adding to it.
            notification.SetShopNotification(JsonMapper.ToObject("{\"data_headers\":{\"servertime\":0},\"data\":{}}"));
            Assert.False(notification.HasAnyAppeal);
        }

        [Fact]
        public void DrumRoll_SelectsByIndexWithinItsItems()
        {
            var root = new GameObject("Drumroll");
            var drum = root.AddComponent<DrumrollScrollManager>();
            var items = new List<GameObject> { new GameObject("A"), new GameObject("B"), new GameObject("C") };
            var selected = new List<int>();
            // With three items and a start index of 5, the drum ends on index 2; each reported
            // selection is recorded in selected.
            IEnumeratorRunner.Run(drum.CreateDrumrollScroll_Coroutine(items, 5, selected.Add));
            Assert.Equal(2, drum.CurrentIndex);
            // Prev from index 2 is followed by an out-of-range and an in-range Select; just two
            // reports, 1 then 0, are expected.
            drum.Prev();
            drum.Select(-3);
            drum.Select(0);
            Assert.Equal(new[] { 1, 0 }, selected.ToArray());
            Assert.Equal(Vector3.zero, items[0].transform.localPosition);
        }

        [Fact]
        public void MyRotationPeriods_OpenOnlyBetweenTheirTimes()
        {
            double now = ConvertTime.DateTimeToUnixTime(DateTime.UtcNow);
            // Turns a Unix second back into server text by adding SERVER_UTC_OFFSET, so the JSON
            // times read back as now plus or minus whole hours.
            string Server(double unix) => ConvertTime.UnixTimeToDateTime((long)unix).Add(ConvertTime.SERVER_UTC_OFFSET).ToString("yyyy-MM-dd HH:mm:ss");
            JsonData json = JsonMapper.ToObject(
                "{\"rotations\":[{\"rotation_id\":\"r1\",\"last_pack_text\":\"Pack 10\",\"abilities\":[{\"ability_id\":7}]}]," +
                "\"schedules\":{\"free_battle\":{\"begin_time\":\"" + Server(now - 3600) + "\",\"end_time\":\"" + Server(now + 3600) + "\"}," +
                "\"gathering\":{\"begin_time\":\"" + Server(now + 3600) + "\",\"end_time\":\"" + Server(now + 7200) + "\"}}}");
            // The header's servertime is now cut to whole seconds, and every period is judged
            // against it.
            JsonData header = JsonMapper.ToObject("{\"servertime\":" + (long)now + "}");
            var info = new MyRotationAllInfo();
            info.Parse(json, header);
            Assert.True(info.IsMyRotationEnable);
            // Free battle runs from an hour before to an hour after, so it is open, and gathering
            // begins an hour ahead, so it is shut. Copy-deck introduction has no schedule in the
            // JSON at all.
            Assert.True(info.IsWithinFreeMatchPeriod);
            Assert.False(info.IsWithinGatheringPeriod);
            Assert.False(info.IsWithinCopyDeckIntroductionPeriod);
            Assert.Equal("Pack 10", info.Get("r1").LastPackText);
            Assert.Equal(7, info.Get("r1").Abilities[0].AbilityId);
            // An unknown rotation id gives null.
            Assert.Null(info.Get("unknown"));
        }

        private static class IEnumeratorRunner
        {
            /// <summary>
            /// Drives a coroutine to its end at once: a yielded nested IEnumerator is run fully
            /// before the outer one resumes, and any other yielded value is passed over without
            /// waiting.
            /// </summary>
            public static void Run(System.Collections.IEnumerator routine)
            {
                while (routine.MoveNext())
                {
                    if (routine.Current is System.Collections.IEnumerator inner)
                    {
                        Run(inner);
                    }
                }
            }
        }
    }
}
