/*
 * Lets a swipe handler select a tab by its integer index.
 */
using UnityEngine;
using DG.Tweening;
using EVROVIA;
public interface IChooseSwipeTab { void ChooseTabBySwipeIndex(int index); }
