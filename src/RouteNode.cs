/*
 * Holds the settings for one navigation route entry, such as its name, title, which interface
 * elements it shows, and optional tutorial text.
 */
using System.Collections.Generic;

public class  RouteNode
{
    public string  Name { get; set; }

    public  string  Title { get; set; }

    public  bool     showTabBar { get; set; }

    public bool      showProfile { get; set; }

    public bool      isOrphan { get; set; }

    public bool      isRouteRoot { get; set;}

    public int        screenMode {get; set;}

    public bool      displayed { get; set;}

    public bool     hideNavigation { get; set;}

    /// <summary>
    /// True for any non-null list, even an empty one.
    /// </summary>
    public bool isOnTutorialRoute {get {return !(tutorialText == null);} } 

    public List<string> tutorialText { get; set; }
}
