using UnityEngine;
using System.Collections;
using System.Linq;
using Assets.Scripts;
using ColorGarden.Lobby.Views;
using ColorGarden.TileBuilder;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI.GameTopPanel;
using Game.Scripts.UI.Game;
using ColorGarden.GameMenu;

namespace ColorGarden
{
     public class Tutorial : MonoSingleton<Tutorial>
     {
          [Zenject.Inject] IBottomPanelView _bottomPanelView;
          [Zenject.Inject] ICoinsView _coinsView;
          [Zenject.Inject] IBlockSelectorTutorial _gameTileSelectorTutorial;
          [Zenject.Inject] ITileBackButtonTutorial _tileBackButtonTutorial;

          public bool IsInTutorial { get; private set; }

          Coroutine _lookForNextTipRoutine;

          public void InitializeTutorial()
          {    
               if(PlayerProgression.FirstLaunch)
               {
                    IsInTutorial = true;
                    MainUI.instance.TutorialBlocker.BlockEverything();
                    _tileBackButtonTutorial.SetActive(isActive: false);
               } else
               {
                    MainUI.instance.TutorialBlocker.SetBlockerOff();
               }
          }

          //We call this from somewhere in the lobby to start the tutorial
          public void StartTutorial()
          {
               StartCoroutine(Step1_ChooseBlock());
          }

          IEnumerator Step1_ChooseBlock()
          {
               yield return new WaitForSeconds(0.5f);

               var selectedBlockButton = _gameTileSelectorTutorial.GetTileButtons().First().transform as RectTransform;             

               //Blocks everything but the specified target, and invokes the action on that specified target
               var pressedArea = MainUI.instance.TutorialBlocker.BlockAllElse(blockTarget: selectedBlockButton, blockTargetClick: () =>
               { 
                    //On Button clicked
                    MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
                    _gameTileSelectorTutorial.PressBlockWithId(1);
                    Step2_PaintFirstStar();
               });

               //Just use the parameters returned by the BlockAllElse method to determine where to put the tip hand
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(position: pressedArea.center, rotationDegrees: 180f, spawnOffset: new Vector2( 0f, 150f), handTipType: TutorialTipHand.HandTipType.Point);

               _tileBackButtonTutorial.SetActive(false);
          }

          void Step2_PaintFirstStar()
          {
               //Blocks the entire Top Panel which is the most common tutorial action
               MainUI.instance.TutorialBlocker.BlockTopBar();

               var lastBlock = BlockManager.instance.Blocks.First(b => b.Coord == new Vector3Int(x: 7, y: 0, z: 1));

               //Helper method to convert block pos to world space.
               var worldPos = MainUI.instance.TutorialBlocker.GetWorldPos(objectRectTrans: (lastBlock.transform as RectTransform), canvasRoot: FindObjectOfType<PinchZoom>().canvas.transform,canvasCamera: FindObjectOfType<PinchZoom>().canvas.worldCamera);

               // Blocks everything else and points at the specified position
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(position: worldPos, rotationDegrees: -45f, spawnOffset: Vector2.zero, handTipType: TutorialTipHand.HandTipType.Swipe);

               BlockManager.instance.BlockPointerDown += OnBlockClicked;
               GameLogic.StarsPrizeReached += OnStarsReached;
          }

          void OnStarsReached(int amount, TileBlockView lastBlock)
          {
               GameLogic.StarsPrizeReached -= OnStarsReached; // remove this listener
               MainUI.instance.TutorialBlocker.BlockEverything();

               if(_lookForNextTipRoutine != null)
               {
                    StopCoroutine(_lookForNextTipRoutine);
                    _lookForNextTipRoutine = null;
               }

               StartCoroutine(Step3_ChooseDecoration());
          }

          IEnumerator Step3_ChooseDecoration()
          {
               yield return new WaitForSeconds(4f);

               var selectedBlockButton = _gameTileSelectorTutorial.GetTileButtons().First().transform as RectTransform;

               //Blocks everything but the specified target, and invokes the action on that specified target
               var pressedArea = MainUI.instance.TutorialBlocker.BlockAllElse(blockTarget: selectedBlockButton, blockTargetClick: () =>
               {
                    MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
                    var blockIdToGenerate = 176;
                    _gameTileSelectorTutorial.PressBlockWithId(blockIdToGenerate);
                    Step4_PaintDecorations();
               });

               //Just use the parameters returned by the BlockAllElse method to determine where to put the tip hand
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(position: pressedArea.center, rotationDegrees: 180f, spawnOffset: new Vector2(0f, 150f), handTipType: TutorialTipHand.HandTipType.Point);
          }

          void Step4_PaintDecorations()
          {
               /* Blocks the entire Top Panel which is the most common tutorial action
               */
               MainUI.instance.TutorialBlocker.BlockTopBar();

               var lastBlock = BlockManager.instance.Blocks.First(b => b.Coord == new Vector3Int(x: 3, y: 2, z: 6));

               // Helper method to convert block pos to world space.
               var worldPos = MainUI.instance.TutorialBlocker.GetWorldPos(objectRectTrans: (lastBlock.transform as RectTransform), canvasRoot: FindObjectOfType<PinchZoom>().canvas.transform, canvasCamera: FindObjectOfType<PinchZoom>().canvas.worldCamera);

               // Blocks everything else and points at the specified position
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(worldPos, rotationDegrees: 45f, spawnOffset: new Vector2(30f, -20f), handTipType: TutorialTipHand.HandTipType.Point);

               BlockManager.instance.BlockPointerDown += Step5_ChooseLastDecoration;
               BlockManager.instance.BlockClicked += Step5_ChooseLastDecoration;
          }

          void Step5_ChooseLastDecoration(DraggbleObject unused)
          {
               // we do not actually need the block click event, but we just need to unsubscribe from the press event

               MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);

               BlockManager.instance.BlockPointerDown -= Step5_ChooseLastDecoration;
               BlockManager.instance.BlockClicked -= Step5_ChooseLastDecoration;

               var selectedBlockButton = _gameTileSelectorTutorial.GetTileButtons()[1].transform as RectTransform;

               //Blocks everything but the specified target, and invokes the action on that specified target
               var pressedArea = MainUI.instance.TutorialBlocker.BlockAllElse(blockTarget: selectedBlockButton, blockTargetClick: () =>
               {
                    MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
                    var blockIdToGenerate = 177;
                    _gameTileSelectorTutorial.PressBlockWithId(blockIdToGenerate);
                    Step6_PaintLastDecoration();
               });

               //Just use the parameters returned by the BlockAllElse method to determine where to put the tip hand
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(position: pressedArea.center, rotationDegrees: 180f, spawnOffset: new Vector2(0f, 150f), handTipType: TutorialTipHand.HandTipType.Point);
          }

          void Step6_PaintLastDecoration()
          {
               /* Blocks the entire Top Panel which is the most common tutorial action
               */
               MainUI.instance.TutorialBlocker.BlockTopBar();

               var lastBlock = BlockManager.instance.Blocks.First(b => b.Coord == new Vector3Int(x: 3, y: 2, z: 3));

               // Helper method to convert block pos to world space.
               var worldPos = MainUI.instance.TutorialBlocker.GetWorldPos(objectRectTrans: (lastBlock.transform as RectTransform), canvasRoot: FindObjectOfType<PinchZoom>().canvas.transform, canvasCamera: FindObjectOfType<PinchZoom>().canvas.worldCamera);

               // Blocks everything else and points at the specified position
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(worldPos, rotationDegrees: 45f, spawnOffset: new Vector2(30f, -20f), handTipType: TutorialTipHand.HandTipType.Point);

               // this time we wait for the block events
               BlockManager.instance.BlockPointerDown += Step7_ExitLevel;
               BlockManager.instance.BlockClicked += Step7_ExitLevel;
          }

          void Step7_ExitLevel(DraggbleObject unused)
          {
               // unsubscribe from all these events                
               BlockManager.instance.BlockPointerDown -= Step7_ExitLevel;
               BlockManager.instance.BlockClicked -= Step7_ExitLevel;

               StartCoroutine(Step7_ExitLevelCoroutine());
          }

          IEnumerator Step7_ExitLevelCoroutine()
          {
               _tileBackButtonTutorial.SetActive(true);

               yield return new WaitForSeconds(0.31f);

                //Block everything but the specified target, point to it with the tip hand
               var pressArea = MainUI.instance.TutorialBlocker.BlockAllElse(blockTarget: _tileBackButtonTutorial.Transform, blockTargetClick: null);
                MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(position: pressArea.center, rotationDegrees: 45f, spawnOffset: new Vector2(50f, -50f), handTipType: TutorialTipHand.HandTipType.Point);

               GameUIManager.instance.GameSceneChanged += OnGameScreenChanges;
          }

          void OnGameScreenChanges(ScreenStates _) // this functions were designed to expect args, but they are useless, so we just ignore this
          {
               GameUIManager.instance.GameSceneChanged -= OnGameScreenChanges;

               StartCoroutine(Step9_SelectGallery());
          }

          //We collect the coins that were harvested during the level
          IEnumerator Step8_SelectCollect()
          {
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
               MainUI.instance.TutorialBlocker.BlockEverything();

               yield return new WaitForSeconds(1f);

               //Blocks everything but the specified target, and invokes the action on that specified target
               var pressedArea = MainUI.instance.TutorialBlocker.BlockAllElse(blockTarget: TopPanelView.instance.CollectButton, blockTargetClick: () =>
               {
                    // click the collect button
                    _coinsView.CollectHarvestedCoins();
               });

               //Just use the parameters returned by the BlockAllElse method to determine where to put the tip hand
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(position: pressedArea.center, rotationDegrees: 0f, spawnOffset: new Vector2(0f, -150f), handTipType: TutorialTipHand.HandTipType.Point);
          }
          
          IEnumerator Step9_SelectGallery()
          {
               // unmark the tutorial
               PlayerProgression.FirstLaunch = false;

               // block everything until the next UI element
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
               MainUI.instance.TutorialBlocker.BlockEverything();

               yield return new WaitForSeconds(1f);

               //Blocks everything but the specified target, and invokes the action on that specified target
               var pressedArea = MainUI.instance.TutorialBlocker.BlockAllElse(blockTarget: _bottomPanelView.GalleryButton, blockTargetClick: () =>
               {
                    _bottomPanelView.Buttons.ClickGalleryButton();
                    StartCoroutine(Step10_FinalEnterLevel());
               });

               //Just use the parameters returned by the BlockAllElse method to determine where to put the tip hand
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(position: pressedArea.center, rotationDegrees: 180f, spawnOffset: new Vector2(0f, 150f), handTipType: TutorialTipHand.HandTipType.Point);
          }

          IEnumerator Step10_FinalEnterLevel()
          {
               // block everything until the next UI element
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
               MainUI.instance.TutorialBlocker.BlockEverything();

               yield return new WaitForSeconds(1f);

               //Blocks everything but the specified target, and invokes the action on that specified target
               var pressedArea = MainUI.instance.TutorialBlocker.BlockAllElse(blockTarget: GalleryUI.instance.GetButtonOf(new Vector2Int(3,1)), blockTargetClick: () =>
               {
                    MainUI.instance.TutorialBlocker.SetBlockerOff();
                    TopPanelView.instance.TryGoToTile(new Vector2Int(3, 1), false);
                    IsInTutorial = false;

                    StopAllCoroutines();

                    AnalyticsManager.SendTutorialFinishedEvent();
               });

               //Just use the parameters returned by the BlockAllElse method to determine where to put the tip hand
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(position: pressedArea.center, rotationDegrees: -60f, spawnOffset: new Vector2(-200, -100), handTipType: TutorialTipHand.HandTipType.Point);
          }

          protected override void InternalInit() { }

          protected override void InternalOnDestroy() { }

          void OnBlockClicked(DraggbleObject unused)
          {
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);

               BlockManager.instance.BlockPointerDown -= OnBlockClicked;
               BlockManager.instance.BlockClicked -= OnBlockClicked;

               _lookForNextTipRoutine =  StartCoroutine(LookForUncompletedTiles());
          }

          IEnumerator LookForUncompletedTiles()
          {
               yield return new WaitForSecondsRealtime(2f);

               var blockButtons = _gameTileSelectorTutorial.GetTileButtons();

               if(blockButtons == null || blockButtons.Count == 0)
               {
                    MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
                    yield break;
               }

               var button = blockButtons.FirstOrDefault(b => !b.IsCompleted);

               // if no button is uncompleted or it is selected currently then we can hide the hand
               if (button == null || !button.isActiveAndEnabled || button.IsSelected)
               {
                    MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);

                    _lookForNextTipRoutine = StartCoroutine(LookForUncompletedTiles());
                    yield break;
               }

               // small delay
               yield return new WaitForSecondsRealtime(0.5f);

               // recheck the condition again (sometimes user clicks the button, so we need to stop the hand
               if (button == null || !button.isActiveAndEnabled || button.IsSelected)
               {
                    MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);

                    _lookForNextTipRoutine = StartCoroutine(LookForUncompletedTiles());
                    yield break;
               }

               // show hand
               var buttonRect = MainUI.instance.TutorialBlocker.GetRectToHint(button.transform as RectTransform);
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(position: buttonRect.center, rotationDegrees: 180f, spawnOffset: new Vector2(0f, 150f), handTipType: TutorialTipHand.HandTipType.Point);

               // when clicked, hide hand and restart routine
               System.Action buttonClicked = () =>
               {

               };

               buttonClicked += () =>
               {
                    button.Clicked -= buttonClicked;
                    OnHintedButtonClicked(button);
               };
               button.Clicked += buttonClicked;
          }

          void OnHintedButtonClicked(BlockButton button)
          {
               MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
               RetriggerUncompletedHint();
          }

          void RetriggerUncompletedHint()
          {
               if (_lookForNextTipRoutine != null)
               {
                    StopCoroutine(_lookForNextTipRoutine);
                    _lookForNextTipRoutine = null;
               }

               _lookForNextTipRoutine = StartCoroutine(LookForUncompletedTiles());
          }



     }
}
