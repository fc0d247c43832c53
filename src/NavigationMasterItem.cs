/*
 * Menu entry: title and icon for the list template, plus the page type to create.
 */
using System;

namespace TrackSanta
{
	public class NavigationMasterItem
	{
		public NavigationMasterItem(){}
		public string Title { get; set; }
    public string Icon { get; set; }
    public Type Target { get; set; }
	}//NavigationMasterItem
}//TrackSanta
