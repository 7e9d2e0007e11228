/*
 * Builds the fan-chat feed. Four sentiment scores come from the fan service and are clamped to
 * 0–100. Each score picks the fan base entry whose range contains it, and tweets drawn from those
 * entries are filled with club details and shown in the scroll view. On the tutorial route, the
 * tutorial entry's tweets are shown instead. Start runs the three IController setup steps in
 * order, because later code reads the services and the club they set. The list returned by
 * getFanBaseStaticData and its tweets are changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FanBaseController : MonoBehaviour, IController
{
    private IFanService fanService;
    private INavigationService navigationService;
    private IGameService gameService;
    private IStaticDataService staticDataService;

    public GameObject canvas;
    public Text trendingHashTag;
    public Image teamProfilePicture;
    public Text followers;
    public Text percentage;
    public Text teamName;
    public Text teamUsername;

    public TweetView tweetPrefab;

    private Club club;

    /// <summary>
    /// Must run before initialisePrivateVariables and setTitle, which both use these services.
    /// </summary>
    public void initialiseServices()
    {
        gameService = ServiceFactory.getInstance<IGameService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
        fanService = ServiceFactory.getInstance<IFanService>();
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
    }

    public void initialisePrivateVariables()
    {
        // Stores the progress club as it is when Start runs; all club reads below use this
        // reference.
        club = gameService.progress.club;
    }

    public void setTitle()
    {
        navigationService.title = staticDataService.content["titleFanBaseController"];
    }


    // Use this for initialization
    void Start()
    {
        initialiseServices();
        initialisePrivateVariables();
        setTitle();

        #region Calculate Lower And Upper Thresholds
        //FAN EXPERIENCE
        int fanSentiment = Convert.ToInt32(fanService.calculateFanExperienceSentiment(club.seasons[club.season_id].defaultWeekStats.metaData["cateringPrice"]) * 100);

        // fanSentiment is the experience score times 100, rounded to an int (for example 0.73
        // becomes 73). It is then clamped to 0..100 so the range lookup below can match.
        if (fanSentiment < 0)
        {
            fanSentiment = 0;
        }
        if (fanSentiment > 100)
        {
            fanSentiment = 100;
        }

        // Ticket sentiment is already an int, so it is only clamped.
        int ticketSentiment = fanService.calculateTicketSentiment();

        if (ticketSentiment < 0)
        {
            ticketSentiment = 0;
        }
        if (ticketSentiment > 100)
        {
            ticketSentiment = 100;
        }

        // Unlike the experience score, the on-field and food price results are rounded without
        // being multiplied by 100.
        int performanceSentiment = Convert.ToInt32(fanService.calculateOnFieldSentiment());

        if (performanceSentiment < 0)
        {
            performanceSentiment = 0;
        }
        if (performanceSentiment > 100)
        {
            performanceSentiment = 100;
        }

        // Uses the same cateringPrice input as the experience sentiment above.
        int cateringSentiment = Convert.ToInt32(fanService.calculateFoodPriceSentiment(club.seasons[club.season_id].defaultWeekStats.metaData["cateringPrice"]));

        if (cateringSentiment < 0)
        {
            cateringSentiment = 0;
        }
        if (cateringSentiment > 100)
        {
            cateringSentiment = 100;
        }
        #endregion

        var fanBases = fanService.getFanBaseStaticData();


        //Final tweets
        List<Tweet> finalTweets = new List<Tweet>();

        //If we're on the FanBase Tutorial.
        if (navigationService.isOnTutorialRoute())
        {

            // On the tutorial route, the continue step is unlocked and every tutorial tweet is
            // shown in stored order, with no random choice.
            navigationService.allowTutorialContinue();
            navigationService.title = navigationService.getCurrentNode().Title;
			navigationService.subTitle = "FanChat";
			navigationService.displaySubTitle = true;


            // Only the first entry with topic "Tutorial" is used.
            FanBase tutorialFanBase = fanBases.Find(x => x.topic.Equals("Tutorial"));

            //Get all the tutorial tweets
            foreach (Tweet tweet in tutorialFanBase.tweets)
            {
                // Replaces each "HexColour" token with the entry's colour so the inline rich-text
                // colour tags in the tweet take effect.
                tweet.description = tweet.description.Replace("HexColour", tutorialFanBase.hashtagHexColour);
                finalTweets.Add(tweet);
            }


            // Builds a Unity rich-text tag: colour "FF0000" and hashtag "Win" give
            // <color=#FF0000>#Win</color>.
            trendingHashTag.text = "<color=#"+tutorialFanBase.hashtagHexColour+">#" + tutorialFanBase.hashtag+"</color>";

        }else
        //If we're not on the FanBase Tutorial.
        {

            //Find The Correct FanBases For the Combination
            FanBase fanSentimentFinal = fanBases.Find(x => (x.topic.Equals("FanSentiment") && x.rangeStart <= fanSentiment &&
                                                   !(x.rangeEnd < fanSentiment)));

            // As in the fan sentiment lookup above, an entry matches when rangeStart <= value <=
            // rangeEnd (the negated test is an inclusive upper bound). Find returns the first
            // match, so if ranges overlap, the earlier entry in the list wins.
            FanBase ticketSentimentFinal = fanBases.Find(x => (x.topic.Equals("TicketSentiment") && x.rangeStart <= ticketSentiment &&
                                                   !(x.rangeEnd < ticketSentiment)));

            FanBase performanceSentimentFinal = fanBases.Find(x => (x.topic.Equals("PerformanceSentiment") && x.rangeStart <= performanceSentiment &&
                                                   !(x.rangeEnd < performanceSentiment)));

            FanBase cateringSentimentFinal = fanBases.Find(x => (x.topic.Equals("CateringSentiment") && x.rangeStart <= cateringSentiment &&
                                                   !(x.rangeEnd < cateringSentiment)));



            //Clear the list of fan bases and populate it with the correct ones - one of each type.
            fanBases.Clear();
            // This order sets the order of the four chosen tweets in the feed: fan, ticket,
            // performance, catering.
            fanBases.Add(fanSentimentFinal);
            fanBases.Add(ticketSentimentFinal);
            fanBases.Add(performanceSentimentFinal);
            fanBases.Add(cateringSentimentFinal);

            //Get the 4 correct Fan Bases
            List<Tweet> unusedTweets = new List<Tweet>();
            foreach (FanBase fanBase in fanBases)
            {
                foreach (Tweet tweet in fanBase.tweets)
                {
                    // Colour replacement covers every tweet of the entry, including those later
                    // moved to unusedTweets.
                    tweet.description = tweet.description.Replace("HexColour", fanBase.hashtagHexColour);
                }

                //Add a random element from each of the above lists
                var random = Singleton<RandomNumberService>.Instance.Range(0, fanBase.tweets.Count);
                // One tweet per entry is chosen at the random index and then removed from that
                // entry, so it cannot be picked again below.
                finalTweets.Add(fanBase.tweets[random]);

                if (fanBase.topic.Equals("FanSentiment"))
                {
                    // The trending hashtag comes only from the fan sentiment entry.
                    trendingHashTag.text = "<color=#"+fanBase.hashtagHexColour+">#" + fanBase.hashtag+"</color>";
                }

                //Remove the chosen element from the tweets list so it is not picked again.
                fanBase.tweets.Remove(fanBase.tweets[random]);

                //Add it to the unusedTweets
                unusedTweets.AddRange(fanBase.tweets);
            }


            //Add 3 random fan messages from the unusedTweets list to finalTweets so we dont repeat the same ones every time
            for (var i = 0; i < 3; i++)
            {
                // Three more tweets are taken from the leftovers of all four entries, and each
                // pick is removed so none repeats. The non-tutorial feed therefore holds seven
                // tweets.
                var random = Singleton<RandomNumberService>.Instance.Range(0, unusedTweets.Count);
                finalTweets.Add(unusedTweets[random]);
                unusedTweets.Remove(unusedTweets[random]);
            }

        }




        // These replacements run over every final tweet, on both the tutorial and the normal
        // route.
        string clubName = club.Name;
        // The formatted price replaces the whole "£TicketPrice" token, including the pound sign.
        string currentPrice = CurrencyUtils.convertDefault(club.seasons[club.season_id].defaultWeekStats.metaData["ticketPrice"]);
        string stadiumName = club.stadium.Name;


        foreach (Tweet tweet in finalTweets)
        {
            tweet.description = tweet.description.Replace("TeamName", clubName);
            tweet.description = tweet.description.Replace("£TicketPrice", currentPrice);
            tweet.description = tweet.description.Replace("StadiumName", stadiumName);
        }





        //Render each tweet view
        foreach (Tweet fanBaseMessage in finalTweets)
        {
            // Each tweet gets a new view under MainContent/Scroll View/Viewport/Content. Passing
            // false to SetParent keeps the prefab's local layout instead of its world position.
            var tweetView = Instantiate(tweetPrefab);
            // The tweet's photo value is treated as a path inside an Avatars resource folder.
            tweetView.profilePic = "Avatars/" + fanBaseMessage.photo;
            tweetView.content = fanBaseMessage.description;
            tweetView.name = fanBaseMessage.fromName;
            tweetView.username = "@"+fanBaseMessage.fromUserName;
            tweetView.transform.SetParent(canvas.transform.FindChild("MainContent").FindChild("Scroll View").FindChild("Viewport").FindChild("Content").transform, false);

        }

        teamProfilePicture.sprite = ShieldUtils.loadTeamShield(club.seasons[club.season_id].leagueData.teamData[club.team_id]);
        followers.text = fanService.getFanbaseSize().ToString();
        // Shows the clamped fan sentiment, in the range 0–100.
        percentage.text = fanSentiment.ToString();
        teamName.text = club.Name;
        teamUsername.text = "@";

        // The handle is "@" plus the club name with spaces removed and lowercased: "Red Town FC"
        // becomes "@redtownfc".
        if (gameService.progress.club.Name != null)
        {
            teamUsername.text += club.Name.Replace(" ", string.Empty).ToLower();
        }
    }


}
