/*
 * Turns a fixture's score into a scripted match, a sorted map from minute to event node. Start
 * loads the goal and no-goal decision trees and must run before createMatchGamePlayForFixture.
 * Each goal gets a randomly resolved path through the goal tree, written at a random minute within
 * its share of the match. Remaining gaps get no-goal paths or a childless default node. Minutes
 * returned by written paths lengthen matchDuration up to a capped total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MatchService : Singleton<MatchService>, IService, IMatchService
{
    private IFixturesService fixtureService;
    private IGameService gameService;
    private IStaticDataService staticDataService;

    private MatchEventNode goalDecisionTree;
    private MatchEventNode noGoalDecisionTree;

    public Dictionary<int, Dictionary<MatchEventType, MiniGameTapItem>> miniGameItemsHome { get; set; } // dictionary <SEQID, Dictionary<MatchEventType, item>>
    public Dictionary<int, Dictionary<MatchEventType, MiniGameTapItem>> miniGameItemsAway { get; set; }

    public void initialiseServices()
    {
        fixtureService = ServiceFactory.getInstance<IFixturesService>();
        gameService = ServiceFactory.getInstance<IGameService>();
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
    }

    public void initialisePrivateVariables()
    {
        goalDecisionTree = this.getGoalDecisionTree();
        noGoalDecisionTree = this.getNoGoalDecisionTree();
        miniGameItemsHome = this.getMiniGameItemsHome();
        miniGameItemsAway = this.getMiniGameItemsAway();
    }

    // Use this for initialization
    void Start()
    {
        initialiseServices();
        initialisePrivateVariables();
    }

    public void createMatchGamePlayForFixture(Fixture fixture)
    {
        List<MatchEventHolderType> goalHolderList = new List<MatchEventHolderType>();
         List<MatchEventHolderType> miniGameHolderList = new List<MatchEventHolderType>();

        SortedDictionary<int, MatchEventNode> matchGamePlayDetails = new SortedDictionary<int, MatchEventNode>();

        // Setting up initial duration of fixture.
        fixture.matchDuration = Mathf.RoundToInt(staticDataService.values["matchGamePlayInitialDuration"]);

        int homeScore = fixture.matchScores.homeScore;
        int awayScore = fixture.matchScores.awayScore;
        int matchScore = homeScore + awayScore;

        // Depth is the node count on the goal tree's longest path; a written path fills that many
        // consecutive minutes ending at its root minute.
        int decisionTreeDepth = this.getDecisionTreeDepth(goalDecisionTree);

        // Adding home/away goal holders to list.
        for (int homeScoreIndex = 0; homeScoreIndex < homeScore; homeScoreIndex++)
        {
            // Each goal draw removes one entry, so the goal loop uses exactly homeScore Home and
            // awayScore Away holders.
            goalHolderList.Add(MatchEventHolderType.Home);
        }

        for (int awayScoreIndex = 0; awayScoreIndex < awayScore; awayScoreIndex++)
        {
            goalHolderList.Add(MatchEventHolderType.Away);
        }

        // Adding away/home mini game holders to list.
        // For away mini games when home team scored.
        for (int homeScoreIndex = 0; homeScoreIndex < homeScore + 1; homeScoreIndex++)
        {
            // Mini-game holders are never removed, so this list only weights the draw toward the
            // side that conceded more: a 2-0 score gives three Away entries and one Home entry.
            miniGameHolderList.Add(MatchEventHolderType.Away);
        }

        for (int awayScoreIndex = 0; awayScoreIndex < awayScore + 1; awayScoreIndex++)
        {
            miniGameHolderList.Add(MatchEventHolderType.Home);
        }

        // For each goal we generate a random place for the root of a goal decision tree.
        for (int goalIndex = 0; goalIndex < matchScore; goalIndex++)
        {
            // A 0-0 score skips this loop, so matchScore is never zero where it divides below.
            int lastMinute;
            if (matchGamePlayDetails.Count == 0)
            {
                lastMinute = 0;
            }
            else
            {
                lastMinute = matchGamePlayDetails.Keys.Max();
            }

            // The largest key is the last goal's root, because children go at earlier minutes;
            // starting depth minutes later keeps the next path, drawn from startMinute on, clear
            // of every used key.
            int startMinute = lastMinute + decisionTreeDepth;
            // Example with duration 90, depth 3 and score 2, first goal: start 3, end min(3 + 87 /
            // 2, 90) = 46 in integer division.
            int endMinute = Mathf.Min(startMinute + (fixture.matchDuration - decisionTreeDepth) / matchScore, fixture.matchDuration);
            // Continuing the example, 3..46 spans minute 45 and 46 is closer, so end becomes 44
            // and the goal stays before half-time; had the start been closer, start would move to
            // half-time + depth, keeping the whole path after it.
            if (startMinute <= fixture.matchDuration / 2 && endMinute >= fixture.matchDuration / 2)
            {
                // Choosing interval which is closer to the center of the match.
                if (Mathf.Abs(startMinute - fixture.matchDuration / 2) > Mathf.Abs(endMinute - fixture.matchDuration / 2))
                {
                    endMinute = fixture.matchDuration / 2 - 1;
                }
                else
                {
                    startMinute = fixture.matchDuration / 2 + decisionTreeDepth;
                }
            }

            MatchEventHolderType currentHolder = goalHolderList[Singleton<RandomNumberService>.Instance.Range(0, goalHolderList.Count)];
            goalHolderList.Remove(currentHolder);

            int minute = Singleton<RandomNumberService>.Instance.Range(startMinute, endMinute);

            MatchEventNode decisionTree = this.determineTreeDecision(goalDecisionTree, currentHolder, true);

            // matchDuration grows here, and later goals compute their intervals from the longer
            // value.
            int additionalMinutes = this.applyDecisionTreeToDictionaryWithStartingMinute(matchGamePlayDetails, decisionTree, minute);
            this.applyAdditionalMinutesToFixture(fixture, additionalMinutes);
        }

        // Goes through match gameplay dictionary (sorted).
        // And fills it with mini games.
        MatchEventNode defaultNode = ObjectCopier.Clone(noGoalDecisionTree);
        // The default is the no-goal root alone, and this one instance is stored at every minute
        // that gets a default.
        defaultNode.children = null;

        int noGoalDecisionTreeDepth = this.getDecisionTreeDepth(noGoalDecisionTree);
        int firstMinuteAvailable = matchGamePlayDetails.GetFirstUnusedKeyHole(noGoalDecisionTreeDepth);

        while (firstMinuteAvailable < fixture.matchDuration)
        {
            int additionalMinutes = 0;

            MatchEventHolderType currentHolder =
                miniGameHolderList[Singleton<RandomNumberService>.Instance.Range(0, miniGameHolderList.Count)];
            MatchEventNode decisionTree = this.determineTreeDecision(noGoalDecisionTree, currentHolder, true);

            // True when the slot is at half-time or up to the no-goal depth after it, where a path
            // written downward would reach back across; for duration 90 and depth 2 that is
            // minutes 45 to 47.
            bool resideInFirstHalf = firstMinuteAvailable - noGoalDecisionTreeDepth <= fixture.matchDuration / 2 &&
                                     firstMinuteAvailable >= fixture.matchDuration / 2;

            // Cancelled trees and slots near half-time get the default node and add no minutes.
            if (decisionTree != null && !resideInFirstHalf)
            {
                additionalMinutes = this.applyDecisionTreeToDictionaryWithStartingMinute(matchGamePlayDetails, decisionTree, firstMinuteAvailable);
            }
            else
            {
                matchGamePlayDetails.Add(firstMinuteAvailable, defaultNode);
            }
            this.applyAdditionalMinutesToFixture(fixture, additionalMinutes);

            firstMinuteAvailable = matchGamePlayDetails.GetFirstUnusedKeyHole(noGoalDecisionTreeDepth);
        }

        fixture.matchEventDetails = matchGamePlayDetails;
    }

    public void applyAdditionalMinutesToFixture(Fixture sourceFixture, int additionalMinutesBeforeMax)
    {
        // Example with initial 90 and max 5: at 93, adding 4 gives min(4, 5) = 4, then min(97, 95)
        // = 95, so the match never exceeds 95.
        int additionalMinutes = Math.Min(additionalMinutesBeforeMax,
            Mathf.RoundToInt(staticDataService.values["matchGamePlayMaxAdditionalDuration"]));

        sourceFixture.matchDuration = Math.Min(sourceFixture.matchDuration + additionalMinutes,
            Mathf.RoundToInt(staticDataService.values["matchGamePlayMaxAdditionalDuration"]) +
            Mathf.RoundToInt(staticDataService.values["matchGamePlayInitialDuration"]));
    }

    /// <summary>
    /// Writes the root at startingMinute and each chosen child one minute earlier, following only
    /// children[0]; returns the sum of timeInMinutes of nodes that have a child, so A(2) -&gt; B(3)
    /// -&gt; leaf gives 5.
    /// </summary>
    public int applyDecisionTreeToDictionaryWithStartingMinute(SortedDictionary<int, MatchEventNode> matchGamePlayDetails, MatchEventNode decisionTree, int startingMinute)
    {
        int additionalMinutes = 0;
        // Add throws on a used minute, so the whole downward chain must be free.
        matchGamePlayDetails.Add(startingMinute, decisionTree);
        if (decisionTree.children != null && decisionTree.children.Count != 0)
        {
            //Note: Assume only one mini game goes after goal events. 
            additionalMinutes = decisionTree.timeInMinutes + this.applyDecisionTreeToDictionaryWithStartingMinute(matchGamePlayDetails,
                    decisionTree.children[0], startingMinute - 1);

            // Clearing children leaves stored nodes flat; a path is linked only by its consecutive
            // minutes.
            decisionTree.children = null;

            return additionalMinutes;
        }

        return 0;
    }

    public Dictionary<int, Dictionary<MatchEventType, MiniGameTapItem>> getMiniGameItemsHome()
    {
        return staticDataService.getStaticDataObject<Dictionary<int, Dictionary<MatchEventType, MiniGameTapItem>>>("miniGameTapItemsHome");
    }

    public Dictionary<int, Dictionary<MatchEventType, MiniGameTapItem>> getMiniGameItemsAway()
    {
        return staticDataService.getStaticDataObject<Dictionary<int, Dictionary<MatchEventType, MiniGameTapItem>>>("miniGameTapItemsAway");
    }

    public MatchEventNode determineTreeDecision(MatchEventNode originalTree, MatchEventHolderType holder, bool isRoot)
    {
        // Working on a clone keeps the static tree intact; its children are rebuilt with at most
        // one pick.
        MatchEventNode clonedTree = ObjectCopier.Clone(originalTree);
        clonedTree.children = new List<MatchEventNode>();

        switch (clonedTree.type)
        {
            case MatchEventType.RedCard: // what we want is the opposite
                // The cast maps holder 0 to 1 and 1 to 0.
                clonedTree.holder = (MatchEventHolderType) (1 - (int) holder);
                break;
            case MatchEventType.YellowCard: // what we want is the opposite
                clonedTree.holder = (MatchEventHolderType) (1 - (int) holder);
                break;
            default:
                clonedTree.holder = holder;
                break;
        }

        // Only the root can be cancelled: a draw of 80 against a randomProbability of 70 returns
        // null.
        int randomProbability = Singleton<RandomNumberService>.Instance.Range(0, 100);
        if (isRoot && randomProbability > originalTree.randomProbability)
        {
            // A goal or goal mini game can be cancelled.
            return null;
        }

        if (originalTree.children == null || originalTree.children.Count == 0)
        {
            // We know it's a mini game with no further branch.
            return clonedTree;
        }

        // Assigning tree probability intervals to child nodes, in ascending order of probability.
        List<MatchEventNode> sortedChildren = originalTree.children.OrderBy(child => child.randomProbability).ToList();
        List<float> childProbabilities = new List<float>();
        sortedChildren.All(child =>
        {
            childProbabilities.Add(child.randomProbability);
            return true;
        });

        // Setting up intervals.
        childProbabilities.Sort();
        // Cumulative bounds: probabilities 20, 30, 50 become 20, 50, 100.
        for (int index = 0; index < childProbabilities.Count; index++)
        {
            if (index != 0)
            {
                childProbabilities[index] += childProbabilities[index - 1];
            }
        }

        randomProbability = Singleton<RandomNumberService>.Instance.Range(0, 100);
        // Picks the smallest bound at or above the draw, so 35 selects the second child; if the
        // draw exceeds every bound, Min on an empty sequence throws, so child probabilities must
        // cover the draw range.
        int match = childProbabilities.FindIndex(
            y => y ==                       // finding the minimum
                 childProbabilities.Where
                     (
                         x => x >= randomProbability // interval that covers random number
                     )
                     .Min()
        );

        // Only go one level under, because we only add one child to each tree.
        clonedTree.children.Add(determineTreeDecision(sortedChildren[match], holder, isRoot: false));
        // The child was resolved with isRoot false and the caller's holder, so nodes below the
        // root are never cancelled.
        return clonedTree;
    }

    /// <summary>
    /// Null gives 0, a leaf 1, and each level adds 1 along the deepest branch.
    /// </summary>
    private int getDecisionTreeDepth(MatchEventNode rootNode)
    {
        if (rootNode == null)
        {
            return 0;
        }

        if (rootNode.children == null || rootNode.children.Count == 0)
        {
            return 1;
        }

        List<int> depths = new List<int>();

        foreach (MatchEventNode child in rootNode.children)
        {
            int depth = 1 + getDecisionTreeDepth(child);
            depths.Add(depth);
        }

        return depths.Max();
    }

    public MatchEventNode getGoalDecisionTree()
    {
        return staticDataService.getStaticDataObject<MatchEventNode>("goalDecisionTree");
    }

    public MatchEventNode getNoGoalDecisionTree()
    {
        return staticDataService.getStaticDataObject<MatchEventNode>("noGoalDecisionTree");
    }
}
