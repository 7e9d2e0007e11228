using System;
using System.Collections.Generic;
using System.Linq;

/**
 * Service that takes care of all things relating to the future events of the game.
 * This will encapsulate the scheduling of events for a later week and provide an API interface so that
 * other services can register events and have them broadcast once their week is reached.
 */
public class FutureEventsService : Singleton<FutureEventsService>, IService, IFutureEventsService
{


    //resources from the systems core
    private IGameService gameService;
    private IFixturesService fixtureService;
    private object futureEventLock = new object();
    private bool checkRequested;

    public void initialiseServices(){

        gameService = ServiceFactory.getInstance<IGameService>();
        fixtureService = ServiceFactory.getInstance<IFixturesService>();
    }


    void Start()
    {

       this.initialiseServices();
    }

    public void addFutureEvent(String incidentName, int weeksNumber)
    {
        FutureEvent futureEvent = new FutureEvent
        {
            incidentSeason = this.calculateTargetSeason(weeksNumber),
            incidentWeek = this.calculateTargetWeek(weeksNumber),
            incidentEvent = incidentName
        };
        this.gameService.progress.futureEvents.Add(futureEvent);

        this.checkAndActionEvents();
    }

    public void addFutureStringEvent(String incidentName, int weeksNumber, String value)
    {
        FutureEvent futureEvent = new FutureStringEvent
        {
            incidentSeason = this.calculateTargetSeason(weeksNumber),
            incidentWeek = this.calculateTargetWeek(weeksNumber),
            incidentEvent = incidentName,
            value = value
        };
        this.gameService.progress.futureEvents.Add(futureEvent);

        this.checkAndActionEvents();
    }

    public void addFutureValueEvent(String incidentName, int weeksNumber, float value)
    {
        FutureEvent futureEvent = new FutureValueEvent
        {
            incidentSeason = this.calculateTargetSeason(weeksNumber),
            incidentWeek = this.calculateTargetWeek(weeksNumber),
            incidentEvent = incidentName,
            value = value
        };
        this.gameService.progress.futureEvents.Add(futureEvent);

        this.checkAndActionEvents();
    }

    public void addFutureIdEvent(String incidentName, int weeksNumber, int id)
    {
        FutureEvent futureEvent = new FutureValueEvent
        {
            incidentSeason = this.calculateTargetSeason(weeksNumber),
            incidentWeek = this.calculateTargetWeek(weeksNumber),
            incidentEvent = incidentName,
            value = id
        };

        this.gameService.progress.futureEvents.Add(futureEvent);

        this.checkAndActionEvents();
    }

    private int calculateTargetSeason(int weeksNumber)
    {
        int season = this.gameService.progress.club.season_id;
        int week = this.gameService.progress.club.week;
        int yearLength = this.fixtureService.getYearLengthInWeeks();

        return season + ((week + weeksNumber) / yearLength);
    }


    private int calculateTargetWeek(int weeksNumber)
    {
        int week = this.gameService.progress.club.week;
        int yearLength = this.fixtureService.getYearLengthInWeeks();

        return (week + weeksNumber) % yearLength;
    }

    /**
     * Will check under a lock which events need to be actioned for the current
     * season and week and broadcast them.
     */
    private void _checkAndActionEvents()
    {
        lock(this.futureEventLock)
        {

                List<FutureEvent> validFutureEvents = this.gameService.progress.futureEvents.Where(futureEvent => !futureEvent.actioned
                && futureEvent.incidentSeason == this.gameService.progress.club.season_id
                && futureEvent.incidentWeek == this.gameService.progress.club.week).ToList<FutureEvent>();

                validFutureEvents.All(futureEvent =>
                {
                    futureEvent.actioned = true;
                    if (futureEvent.GetType() == typeof(FutureStringEvent))
                    {
                        Messenger<String>.Broadcast(futureEvent.incidentEvent, ((FutureStringEvent)futureEvent).value);
                    }
                    else if (futureEvent.GetType() == typeof(FutureValueEvent))
                    {
                        Messenger<float>.Broadcast(futureEvent.incidentEvent, ((FutureValueEvent)futureEvent).value);
                    }
                    else
                    {
                        Messenger.Broadcast(futureEvent.incidentEvent);
                    }
                    return true;
                });

        }
    }

    /**
     * Asks for the check, which runs on the main thread at the next frame, so that the listeners
     * may touch engine objects
     */
    public void checkAndActionEvents()
    {

        this.checkRequested = true;
    }

    void Update()
    {
        if (this.checkRequested)
        {
            this.checkRequested = false;
            this._checkAndActionEvents();
        }
    }

}
