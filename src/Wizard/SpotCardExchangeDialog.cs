using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.SpotCardExchange;

namespace Wizard
{
    /// <summary>
    /// The spot card exchange of the shop: a dialog listing the cards that spot card points buy,
    /// each with its exchange button. An exchange goes to the server, then the list reloads.
    /// </summary>
    public class SpotCardExchangeDialog : MonoBehaviour
    {
        [SerializeField] private SpotCardExchangePlate _plateOriginal;
        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private UIGrid _plateGrid;
        [SerializeField] private UILabel _spotCardPointLabel;

        private DialogBase _dialog;
        private readonly List<SpotCardExchangePlate> _plates = new List<SpotCardExchangePlate>();

        public SpotCardExchangeInfoTask LastInfo { get; private set; }

        private void Awake()
        {
            // The list shows only in its dialog, its plate the original that the list copies.
            if (_plateOriginal != null)
            {
                _plateOriginal.gameObject.SetActive(false);
            }
            gameObject.SetActive(false);
        }

        /// <summary>Loads the exchange list and opens the dialog with it.</summary>
        public void CreateSpotCardExchangeDialog()
        {
            var task = new SpotCardExchangeInfoTask();
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode code) =>
            {
                LastInfo = task;
                if (_dialog == null)
                {
                    _dialog = UIManager.GetInstance().CreateDialogClose();
                    _dialog.SetSize(DialogBase.Size.L);
                    _dialog.SetTitleLabel(Data.SystemText.Get("Shop_0128"));
                    _dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
                    // The list is the dialog's: shown in it, and back on the page, hidden, once it closes.
                    Transform page = transform.parent;
                    gameObject.SetActive(true);
                    _dialog.SetObj(gameObject);
                    _dialog.OnClose = () => { _dialog = null; transform.parent = page; gameObject.SetActive(false); };
                }
                ShowList(task);
            }));
        }

        private void ShowList(SpotCardExchangeInfoTask info)
        {
            foreach (SpotCardExchangePlate plate in _plates)
            {
                if (plate != null)
                {
                    plate.transform.parent = null;
                    Destroy(plate.gameObject);
                }
            }
            _plates.Clear();
            if (_spotCardPointLabel != null)
            {
                _spotCardPointLabel.text = info.HaveSpotCardPoint.ToString();
            }
            if (_plateOriginal == null)
            {
                return;
            }
            GameObject parent = _plateGrid != null ? _plateGrid.gameObject : gameObject;
            List<int> cardIds = new List<int>();
            foreach (SpotCardExchangeInfo card in info.SpotCardExchangeInfoList)
            {
                SpotCardExchangePlate plate = NGUITools.AddChild(parent, _plateOriginal.gameObject).GetComponent<SpotCardExchangePlate>();
                plate.gameObject.SetActive(true);
                plate.SetData(card, info.HaveSpotCardPoint, info.PrereleaseInfo, OnClickExchange);
                _plates.Add(plate);
                cardIds.Add(card.CardId);
            }
            // Each plate shows its card, made as a card list's cards are (UIManager.CardLoadSelect), once they are loaded.
            List<SpotCardExchangePlate> plates = new List<SpotCardExchangePlate>(_plates);
            UIManager.GetInstance().CardLoadSelect(null, cardIds, gameObject.layer, false, () =>
            {
                List<UIBase_CardManager.CardObjData> cards = new List<UIBase_CardManager.CardObjData>(UIManager.GetInstance().getCardList2DObjs());
                UIManager.GetInstance().getCardList2DObjs().Clear();
                for (int i = 0; i < cards.Count; i++)
                {
                    if (plates[i] != null)
                    {
                        plates[i].SetCardObject(cards[i].CardObj, gameObject);
                    }
                    else
                    {
                        // The list was shown again before the cards came: this card's plate is gone.
                        Destroy(cards[i].CardObj);
                    }
                }
            });
            if (_plateGrid != null)
            {
                _plateGrid.Reposition();
            }
            // The list opens at its top (its first plate), a reload too.
            if (_scrollView != null)
            {
                _scrollView.ResetPosition();
            }
        }

        private void OnClickExchange(SpotCardExchangeInfo card)
        {
            var task = new SpotCardExchangeTask();
            task.SetParameter(card.CardId);
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode code) =>
            {
                CreateSpotCardExchangeDialog();
            }));
        }
    }
}
