/*
 * Builds a static map from service interface types to their singleton instances, so callers can
 * look up a service by its interface. Awake fills the map and sets the frame rate, and getInstance
 * reads from it. Because the map is static, every caller shares one registry, and lookups only
 * work after Awake has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ServiceFactory : Singleton<ServiceFactory>
{
    static Dictionary<Type, IService> instances;

    public ServiceFactory ()
    {
    }

    void Awake()
    {
        instances = new Dictionary<Type, IService> ();

        // Unity caps rendering at 20 frames per second from this point on.
        Application.targetFrameRate = 20;

        // Each Instance is read here, during Awake. Dictionary.Add throws on a repeated key, so
        // each interface can be registered only once.
        instances.Add (typeof(IGameService), GameService.Instance);
        instances.Add (typeof(IGooglePlayService), GooglePlayService.Instance);
        instances.Add (typeof(INavigationService), NavigationService.Instance);
        instances.Add (typeof (IFinanceService), FinanceService.Instance);
        instances.Add (typeof (IFanService), FanService.Instance);
        instances.Add (typeof (IMessagesService), MessagesService.Instance);
        instances.Add (typeof (ILeagueService), LeagueService.Instance);
        instances.Add (typeof (IFacilitiesService), FacilitiesService.Instance);
        instances.Add (typeof (IPersonnelService), PersonnelService.Instance);
        instances.Add (typeof (IMatchService), MatchService.Instance);
        instances.Add (typeof (IStaticDataService), StaticDataService.Instance);
        instances.Add (typeof (IPlayerService), PlayerService.Instance);
        instances.Add (typeof (IFixturesService), FixturesService.Instance);
        instances.Add (typeof (ILeaguesService), LeaguesService.Instance);
        instances.Add (typeof (ISquadService), SquadService.Instance);
        instances.Add (typeof (IFutureEventsService), FutureEventsService.Instance);
        instances.Add (typeof (ITransferService), TransferService.Instance);
        instances.Add(typeof (IGPGSService), GPGSService.Instance);
        instances.Add (typeof (IADService), ADService.Instance);
        instances.Add (typeof (ISponsorshipService), SponsorshipService.Instance);
        instances.Add(typeof(ICommunityService), CommunityService.Instance);
    }

    /// <summary>
    /// Before Awake, the map is null and the lookup throws. An unregistered T throws
    /// KeyNotFoundException. If the stored service does not implement T, the cast throws
    /// InvalidCastException.
    /// </summary>
    static public T getInstance<T>()
    {
        return (T) instances [typeof(T)];
    }
}
