/*
 * Tests that drive a game run through scripted commands and check the fan chat, the inbox, message
 * actions and the messages that game events bring. Helpers read the current season's week stats
 * and our team from the run's progress, send a message by id through the broadcast the game uses,
 * and map on-screen inbox rows back to message ids by matching their last text. Each test starts a
 * fresh run on the dashboard, changes progress directly, then navigates with run.Do and checks the
 * returned "show" dump and the progress. The last test reads the Messenger's private event table
 * by reflection and checks that every event named in the message content has a listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>Fans and messages: the fan chat, the inbox, a message and its actions, and the messages the game's events bring.</summary>
public class MessagesTests
{
    /// <summary>
    /// Plays one week end to end: opens the next match, skips its play to the end, then steps
    /// through fixtures, the league table and accounts, with waits between the steps.
    /// </summary>
    static void PlayWeek(GameRun run) => run.Do("call DashBoardController.goToNextMatch", "call MatchScreenController.onContinue",
        "call MatchScreenController.skipGamePlayToEnd", "wait 2", "call MatchScreenController.continueToFixtures",
        "call FixturesController.onNextWeek", "call LeagueScreenController.onNextWeek", "call AccountsController.OnNextScene", "wait 1");

    /// <summary>A message sent as the game sends one by its id (the loan and hire screens do so).</summary>
    static void Send(float id) => Messenger<float>.Broadcast("sendMessageById", id);

    /// <summary>
    /// FindLast gives the newest received message with that id, or null when none has arrived, so
    /// tests can assert on its presence.
    /// </summary>
    static Message Received(GameRun run, float id) => run.Progress.player.receivedMessages.FindLast(m => m.id == id);

    /// <summary>
    /// The current season's week stats, whose metaData holds the availableFunds and ticketPrice
    /// values that the tests read and set.
    /// </summary>
    static Finances Week(GameRun run) => run.Progress.club.seasons[run.Progress.club.season_id].defaultWeekStats;

    /// <summary>
    /// Our club's team in the current season's league data, looked up by the club's team_id.
    /// </summary>
    static Team OurTeam(GameRun run) => run.Progress.club.seasons[run.Progress.club.season_id].leagueData.teamData[run.Progress.club.team_id];

    /// <summary>The inbox rows on show, top first, as the ids of their messages.</summary>
    static float[] Rows(GameRun run) => Engine.Roots.SelectMany(r => r.GetComponentsInChildren<InboxMessageView>())
        .Select(row => run.Progress.player.receivedMessages.Last(m => m.contents.Last().messageText == row.messageDescription).id).ToArray();

    /// <summary>
    /// A ticket price of 5 should bring posts from the CheapSeats ticket topic, and 28 posts from
    /// DaylightRobbery.
    /// </summary>
    [Theory]
    [InlineData(5f, "CheapSeats")]
    [InlineData(28f, "DaylightRobbery")]
    public void FanChatShowsPostsChosenByTheSentimentsWithTheTrendingTagFollowersAndSentiment(float ticketPrice, string ticketTag)
    {
        GameRun run = GameRun.OnDashboard();
        Week(run).metaData["ticketPrice"] = ticketPrice;
        string shown = run.Do("call NavigationController.goToSceneWithProfile FanBase", "show");

        List<FanBase> topics = GameRun.Service<IFanService>().getFanBaseStaticData();
        string[] authors = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<TweetView>()).Select(t => t.name).ToArray();
        // Seven posts are on show, counted by their TweetView objects.
        Assert.Equal(7, authors.Length);
        // For each TicketSentiment topic, at least one of its posts' authors appears exactly when
        // its hashtag is the expected one.
        foreach (FanBase ticket in topics.Where(t => t.topic == "TicketSentiment"))
            Assert.Equal(ticket.hashtag == ticketTag, ticket.tweets.Any(t => authors.Contains(t.fromName)));
        // Reads the shown sentiment from the dump: for example, percentage: "63" gives 63. Single
        // then picks the one FanSentiment topic whose inclusive range holds it, and it fails if
        // the ranges overlap or leave a gap.
        int sentiment = int.Parse(shown.Split("percentage: \"")[1].Split('"')[0]);
        FanBase mood = topics.Single(t => t.topic == "FanSentiment" && t.rangeStart <= sentiment && sentiment <= t.rangeEnd);
        Assert.Contains("trendingHashTag: \"<color=#" + mood.hashtagHexColour + ">#" + mood.hashtag + "</color>\"", shown);
        Assert.Contains("followers: \"" + run.Progress.club.fanBaseSize + "\"", shown);
        Assert.Contains("teamUsername: \"@riversidetown\"", shown);
        // The raw TeamName text must not be left on the page.
        Assert.DoesNotContain("TeamName", shown);
    }

    [Fact]
    public void InboxOpensATappedMessageAndSaysWhenNoneIsUnread()
    {
        GameRun run = GameRun.OnDashboard();
        string shown = run.Do("call NavigationController.goToSceneWithProfile Inbox", "show");
        Assert.Contains("== Inbox — Message Inbox", shown);
        // A fresh run's inbox lists message 2 above message 1, newest first.
        Assert.Equal(new[] { 2f, 1f }, Rows(run));
        Assert.Contains("SenderNameText: \"Margaret Ellison\"", shown);

        // Clicking the top row opens message 2 and marks it read.
        shown = run.Do("click InboxMessagePrefab(Clone)", "show");
        Assert.Contains("== Messages — Margaret Ellison", shown);
        Assert.Contains("Subtitle: \"Chairman\"", shown);
        Assert.Contains("simply called My Stadium.\"", shown);
        Assert.True(Received(run, 2).read);

        // Once read, message 2 drops out of the list, so the inbox opens on unread messages.
        run.Do("click Back");
        Assert.Equal(new[] { 1f }, Rows(run));
        // Opening message 1 and going back leaves no unread rows, and the empty text shows
        // instead.
        shown = run.Do("click InboxMessagePrefab(Clone)", "click Back", "show");
        Assert.Contains("DescriptionText: \"You have no unread messages\"", shown);
        Assert.Empty(Rows(run));
    }

    [Theory]
    [InlineData("onAllSelected", new[] { 12f, 2f, 1f })]
    [InlineData("onUnreadSelected", new[] { 12f, 1f })]
    [InlineData("onImportantSelected", new[] { 2f, 1f })]
    public void InboxFiltersListTheirMessagesNewestFirst(string filter, float[] rows)
    {
        // With message 2 marked read and message 12 sent, All lists 12, 2 and 1. Unread drops the
        // read message 2, and Important drops message 12.
        GameRun run = GameRun.OnDashboard();
        Received(run, 2).read = true;
        Send(12);
        run.Do("call NavigationController.goToSceneWithProfile Inbox", "call InboxController." + filter + " true");
        Assert.Equal(rows, Rows(run));
        // The number of rows flagged unread must equal the number of listed messages that are not
        // read.
        Assert.Equal(rows.Count(id => !Received(run, id).read), Engine.Roots.SelectMany(r => r.GetComponentsInChildren<InboxMessageView>()).Count(row => row.isUnread));
    }

    [Fact]
    public void TypingANameAndRenamingTheStadiumSpendsAnHourAndShowsTheReply()
    {
        GameRun run = GameRun.OnDashboard();
        // Worked hours before acting, so that the one hour the rename costs can be checked.
        float hours = run.Progress.player.levelProgress.timeAllocation["workedHours"];
        string shown = run.Do("call NavigationController.goToSceneWithProfile Inbox", "click InboxMessagePrefab(Clone)", "show");
        Assert.Contains("Action1: button; \"Rename the stadium\"", shown);
        Assert.Contains("Action2: button; \"Keep the current name\"", shown);

        // The typed name goes into the input field and Action1 sends it. The reply quotes it, the
        // action buttons vanish, the stadium name and the StadiumName replacement both change, and
        // one worked hour is added.
        shown = run.Do("type inputField Old Mill Park", "click Action1", "show");
        Assert.Contains("messageText: \"Let's call it Old Mill Park.\"", shown);
        Assert.Contains("messageText: \"Done. The new signs go up this week.\"", shown);
        Assert.DoesNotContain("Action1", shown);
        Assert.Equal("Old Mill Park", run.Progress.club.stadium.Name);
        Assert.Equal("Old Mill Park", run.Progress.stringReplacements["StadiumName"]);
        Assert.Equal(hours + 1, run.Progress.player.levelProgress.timeAllocation["workedHours"]);
    }

    // Each action of a message: money in or out, the transfer budget, and what it schedules.
    [Theory]
    [InlineData(7f, 2, -25000f, 25000f, null)]
    [InlineData(7f, 4, 0f, -1f, null)]
    [InlineData(14f, 1, 6000f, 0f, null)]
    [InlineData(9f, 3, -3000f, 0f, "modifySquadFromMessage")]
    public void AMessagesActionBroadcastsAndSchedulesItsEvents(float id, int action, float fundsChange, float transferBudget, string scheduled)
    {
        // Message 7's second action takes 25000 from funds and sets the transfer budget to 25000.
        // Its fourth action leaves funds as they are and sets the budget to -1. Message 14's first
        // action adds 6000, and message 9's third spends 3000 and schedules
        // modifySquadFromMessage. These last two expect the budget at 0.
        GameRun run = GameRun.OnDashboard();
        float funds = Week(run).metaData["availableFunds"];
        Send(id);
        // Action buttons are numbered from 1, while availableActions counts from 0, which is why
        // the check below uses action - 1.
        string shown = run.Do("call NavigationController.goToSceneWithProfile Inbox", "click InboxMessagePrefab(Clone)", "click Action" + action, "show");

        Message message = Received(run, id);
        Assert.Contains("messageText: \"" + message.actionTaken.replyMessage + "\"", shown);
        Assert.Equal(message.availableActions[action - 1].name, message.actionTaken.name);
        Assert.Equal(funds + fundsChange, Week(run).metaData["availableFunds"]);
        Assert.Equal(transferBudget, run.Progress.club.transferBudget);
        // When a name is given, a FutureValueEvent with that name must be due next week. When it
        // is null, no event with a null name may be due then.
        Assert.Equal(scheduled != null, run.Progress.futureEvents.OfType<FutureValueEvent>().Any(e => e.incidentEvent == scheduled && e.incidentWeek == run.Progress.club.week + 1));
    }

    // Out of time: the alert's Cancel leaves the message as it was; its confirm takes the hours from elsewhere and acts.
    [Theory]
    [InlineData("closeBtn", "My Stadium")]
    [InlineData("continueBtn", "Old Mill Park")]
    public void AnActionWithNoTimeLeftAsksToFreeTimeFirst(string button, string stadium)
    {
        GameRun run = GameRun.OnDashboard();
        // At level 1, adding all the available work time to the worked hours leaves none free, so
        // Action1 brings up the Out of Time alert instead of acting.
        run.Progress.player.level = 1;
        run.Progress.player.levelProgress.timeAllocation["workedHours"] += GameRun.Service<IPlayerService>().calculateAvailableWorkTime();
        string shown = run.Do("call NavigationController.goToSceneWithProfile Inbox", "click InboxMessagePrefab(Clone)", "type inputField Old Mill Park", "click Action1", "show");
        Assert.Contains("\"Out of Time\"", shown);

        // closeBtn keeps the old name and the Action1 button, with no action taken. continueBtn
        // renames the stadium and records the action.
        shown = run.Do("click " + button, "show");
        Assert.Equal(stadium, run.Progress.club.stadium.Name);
        Assert.Equal(stadium == "My Stadium", shown.Contains("Action1"));
        Assert.Equal(stadium == "My Stadium", Received(run, 2).actionTaken == null);
    }

    [Fact]
    public void AFailingSquadBringsAnUrgentMessageWhoseNextOpensIt()
    {
        // A team weight of 0 makes our squad the weakest, so opening the Dashboard raises an
        // Urgent Message alert. Its Next button opens message 9 and marks it read.
        GameRun run = GameRun.OnDashboard();
        OurTeam(run).weight = 0;
        string shown = run.Do("call NavigationController.goToSceneWithTabAndProfile Dashboard", "show");
        Assert.Contains("titleObject: \"Urgent Message\"", shown);
        Assert.Contains("Text: \"The squad is the weakest in the league", shown);

        shown = run.Do("call FullPageAlertViewWithContent.onNext", "show");
        Assert.Contains("== Messages — Margaret Ellison", shown);
        Assert.Contains("Action3: button; \"Pay for a team-building trip\"", shown);
        Assert.DoesNotContain("Urgent Message", shown);
        Assert.True(Received(run, 9).read);
    }

    // The events the Dashboard raises as it opens: an excelling squad, a level-up, the season's end.
    [Theory]
    [InlineData(100f, 0f, 0, 10f)]
    [InlineData(-1f, 1000f, 0, 11f)]
    [InlineData(-1f, 0f, 52, 13f)]
    public void TheDashboardsEventsBringTheirMessages(float weight, float ceoPoints, int week, float id)
    {
        // A weight below 0 leaves the team weight as it is, and week 0 leaves the week as it is. A
        // weight of 100 brings message 10, 1000 CEO points bring message 11, and week 52 brings
        // message 13. None of these shows the urgent alert.
        GameRun run = GameRun.OnDashboard();
        if (weight >= 0) OurTeam(run).weight = weight;
        run.Progress.player.levelProgress.ceoPoints += ceoPoints;
        if (week > 0) run.Progress.club.week = week;
        string shown = run.Do("call NavigationController.goToSceneWithTabAndProfile Dashboard", "show");
        Assert.NotNull(Received(run, id));
        Assert.DoesNotContain("Urgent Message", shown);
    }

    [Fact]
    public void WeeksBringTheirMessagesAndExpireOldOnes()
    {
        // Message 7 is sent before the first week, so that it can expire during the second.
        GameRun run = GameRun.OnDashboard();
        Send(7);
        PlayWeek(run);
        // After one week, message 6 has arrived and the Community department has a Community
        // Manager position.
        Assert.NotNull(Received(run, 6));
        Assert.Contains(run.Progress.club.departments, d => d.name == "Community" && d.positions.Any(p => p.title == "Community Manager"));

        PlayWeek(run);
        // After the second week, the dashboard shows Volunteer CVs, message 3 has arrived, and
        // message 7 has expired with its actions cleared.
        Assert.Contains("== Dashboard — Volunteer CVs", run.Show());
        Assert.NotNull(Received(run, 3));
        Assert.True(Received(run, 7).expired);
        Assert.Null(Received(run, 7).availableActions);
        run.Do("click Back", "call NavigationController.goToSceneWithProfile Inbox");
        // The "#n" suffix picks the n-th matching row, counting from 1, hence the + 1 on the index
        // of message 7 in the list.
        string shown = run.Do("click InboxMessagePrefab(Clone)#" + (Array.IndexOf(Rows(run), 7f) + 1), "show");
        Assert.Contains("The mid-season transfer window opens", shown);
        Assert.DoesNotContain("Action1", shown);
    }

    // Every name that the messages broadcast or schedule has a listener taking its kind of value (a broadcast
    // that nobody hears throws, scheduled ones too).
    [Fact]
    public void EveryEventTheMessagesRaiseHasAListener()
    {
        // Creating a run registers the listeners. Their keys in Messenger's private static
        // eventTable are looked up by name together with the kind of value.
        new GameRun();
        var listeners = (IDictionary)typeof(Messenger).GetField("eventTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // The message content is a list of triggers, each holding messages, loaded from the
        // Content/Messages resource.
        var triggers = JsonConvert.DeserializeObject<List<MessageTrigger>>(Resources.Load<TextAsset>("Content/Messages").text);
        var needed = new List<(string, Type)>();
        foreach (Message message in triggers.SelectMany(t => t.messages))
        {
            // A message's own broadcast carries no value, so it is paired with a null type.
            if (!string.IsNullOrEmpty(message.broadcastMessage)) needed.Add((message.broadcastMessage, null));
            // The keys of the events and expiryEvents entries are event names that take a float.
            foreach (var e in (message.events ?? new()).Concat(message.expiryEvents ?? new())) needed.Add((e.Key.Key, typeof(float)));
            foreach (MessageAction action in message.availableActions ?? new())
            {
                if (!string.IsNullOrEmpty(action.broadcastMessage))
                    needed.Add((action.broadcastMessage, action.type == "ActionInput" ? typeof(string) : typeof(KeyValuePair<string, float>)));
                foreach (var e in action.events ?? new()) needed.Add((e.Key.Key, typeof(float)));
            }
        }
        // Distinct drops repeated pairs before each one is looked up among the listeners.
        Assert.DoesNotContain(needed.Distinct(), n => !listeners.Contains(n));
        // the events the services listen to that nothing but data raises
        Assert.Subset(needed.Select(n => n.Item1).ToHashSet(), new HashSet<string> { "addCEOPointsFromMessage", "clearTransferBudget",
            "completeObjectiveById", "initiativePurchase", "modifyCommunityHappiness", "modifyCommunityHealth", "modifyCommunitySafety",
            "modifyFanSentiment", "modifyHealth", "modifyOnFieldSentimentFromMessage", "modifySocial", "modifySquadFromMessage", "oneOffIncome",
            "oneOffIncomeFromMessage", "oneOffPurchase", "oneOffPurchaseFromMessage", "openCommunityManagerPosition", "openHireDialogJobSeekerView",
            "openHireDialogVolunteerView", "setStadiumName", "setTransferBudget", "trainingBoost", "wagesBoost",
            "triggerFutureEventMidSeasonTransferWindowOpening", "triggerFutureEventOffSeasonTransferWindowOpening" });
    }
}
