using UnityEngine;
using ContrellaSwipeView;
using DG.Tweening;
using PathologicalGames;
using EVROVIA.UI;
using EVROVIA.Service;
using EVROVIA;
/// <summary>
/// Implemented by whatever should select a tab from a swipe page index.
/// </summary>
public interface IChooseSwipeTab { void ChooseTabBySwipeIndex(int index); }
