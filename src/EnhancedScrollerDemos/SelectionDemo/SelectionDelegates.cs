/*
 * Declares two delegates: one receives the selected cell view, the other a bool.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
namespace EnhancedScrollerDemos.SelectionDemo
{
	public delegate void SelectedDelegate(EnhancedScrollerCellView cellView);
	public delegate void SelectedChangedDelegate(bool val);

}
