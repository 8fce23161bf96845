/*
 * Displays one cell of a tournament bracket and draws its connecting line toward the next match.
 * Setup stores the cell data and switches the name, emblem, state plates, reset label and line
 * sprite to match it. GetLineSprite picks the upper or lower line from the data, and returns none
 * for terminal cells. SetLineEndTransform must supply the next cell's connection point before
 * UpdateLine runs. UpdateLine then positions and stretches that line sprite between this cell's
 * right connector and that point.
 */
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard {
	/// <summary>
	/// トーナメント表のマス.
	/// </summary>
	public class TournamentCell : MonoBehaviour {
		/// <summary>
		/// エンブレムのテクスチャ.
		/// </summary>
		[SerializeField]
		private UITexture _emblemTexture = null;

		/// <summary>
		/// 名前ラベル.
		/// </summary>
		[SerializeField]
		private UILabel _nameLabel = null;

		/// <summary>
		/// アクティブな状態を表す板状の物体.
		/// </summary>
		[SerializeField]
		private GameObject _activePlate = null;

		/// <summary>
		/// 勝ち状態を表す板状の物体.
		/// </summary>
		[SerializeField]
		private GameObject _winPlate = null;

		/// <summary>
		/// 負け状態を表す板状の物体.
		/// </summary>
		[SerializeField]
		private GameObject _losePlate = null;

		/// <summary>
		/// 不戦敗状態を表す板状の物体.
		/// </summary>
		[SerializeField]
		private GameObject _loseByDefaultPlate = null;

		/// <summary>
		/// 優勝状態を表す板状の物体.
		/// </summary>
		[SerializeField]
		private GameObject _championPlate = null;

		/// <summary>
		/// YOUのマーク.
		/// </summary>
		[SerializeField]
		private GameObject _youMark = null;

		/// <summary>
		/// 下から次に接続する線画像.
		/// </summary>
		[SerializeField]
		private UISprite _lineDownSprite = null;

		/// <summary>
		/// 上から次に接続する線画像.
		/// </summary>
		[SerializeField]
		private UISprite _lineUpSprite = null;

		/// <summary>
		/// 左接続部.
		/// </summary>
		[SerializeField]
		private Transform _leftConnectorTransform = null;

		/// <summary>
		/// 右接続部.
		/// </summary>
		[SerializeField]
		private Transform _rightConnectorTransform = null;

		/// <summary>
		/// ファイナルマッチリセットラベル
		/// </summary>
		[SerializeField]
		private UILabel _isFinalMatchResetLabel = null;

		/// <summary>
		/// このマスのセルデータ.
		/// </summary>
		public TournamentCellData Data { get; private set; }

		/// <summary>
		/// 次接続部のTransform.
		/// </summary>
		private Transform _lineEndTransform = null;

		/// <summary>
		/// 通常時の線のスプライト名.
		/// </summary>
		private const string DEFAULT_LINE_SPRITE_NAME = "Line_tournament";

		/// <summary>
		/// アクティブ時の線のスプライト名.
		/// </summary>
		private const string ACTIVE_LINE_SPRITE_NAME = "Line_tournament_active";

		/// <summary>
		/// エクストラ前の試合の線のスプライト名.
		/// </summary>
		private const string PRE_EXTRA_LINE_SPRITE_NAME = "Line_tournament_Final";

		/// <summary>
		/// エクストラ前の試合の勝者の線のスプライト名.
		/// </summary>
		private const string WIN_PRE_EXTRA_LINE_SPRITE_NAME = "Line_win_tournament_Final";

		/// <summary>
		/// 勝者の線のスプライト名.
		/// </summary>
		private const string WIN_LINE_SPRITE_NAME = "Line_win_tournament";

		/// <summary>
		/// 左側接続部.
		/// </summary>
		public Transform LeftConnectorTransform {
			// Exposes the connector so other cells can use it as their line end.
			get { return _leftConnectorTransform; }
		}

		/// <summary>
		/// 右側接続部.
		/// </summary>
		public Transform RightConnectorTransform {
			get { return _rightConnectorTransform; }
		}

		/// <summary>
		/// 状態を反映する.
		/// </summary>
		/// <param name="data">セルデータ</param>
		public void Setup(TournamentCellData data) {
			Data = data;
			// The name and emblem are shown here by content, but SetupState may hide them again
			// afterwards, so this order has to stay as it is.
			_nameLabel.gameObject.SetActive(data.Name != string.Empty);
			_nameLabel.text = data.Name;
			_emblemTexture.gameObject.SetActive(data.EmblemId > 0);
			// The emblem texture is loaded whatever the EmblemId is; only the emblem's visibility
			// depends on it.
			_emblemTexture.mainTexture = ResourcesManager.LoadObject(Data.GetEmblemPath(), true) as Texture;
			_isFinalMatchResetLabel.gameObject.SetActive(data.IsFinalMatchReset);
			SetupState();
			SetupLineVisible();
			// Setup always hides the YOU mark, so a caller must call SetYouMarkVisible(true) after
			// Setup to show it.
			SetYouMarkVisible(false);
		}

		/// <summary>
		/// YOUマーク有効無効を切り替える.
		/// </summary>
		public void SetYouMarkVisible(bool isVisible) {
			_youMark.SetActive(isVisible);
			if(isVisible) {
				_youMark.GetComponent<UILabel>().color = LabelDefine.TEXT_COLOR_NORMAL;
			}
		}

		/// <summary>
		/// セルの状態を反映する.
		/// </summary>
		private void SetupState() {
			TournamentCellData.CellState state = Data.State;
			_activePlate.SetActive(state == TournamentCellData.CellState.Active);
			_winPlate.SetActive(state == TournamentCellData.CellState.Win);
			_losePlate.SetActive(state == TournamentCellData.CellState.Lose);
			// At most one of these four plates is active, according to the state. The champion
			// plate is decided separately and can appear together with any of them.
			_loseByDefaultPlate.SetActive(state == TournamentCellData.CellState.LoseByDefault);

			_championPlate.SetActive(Data.IsChampion);

			switch(state) {
				// 空白
				case TournamentCellData.CellState.Blank:
				// 不戦敗
				case TournamentCellData.CellState.LoseByDefault:
					_emblemTexture.gameObject.SetActive(false);
					_nameLabel.gameObject.SetActive(false);
					break;
				// 負け
				case TournamentCellData.CellState.Lose:
					// The whole cell is greyed first and the line sprite's colour is set to white
					// after it, so white is the last colour written to the line.
					UIManager.SetObjectToGrey(gameObject, true);
					UISprite lineSprite = GetLineSprite();
					if(lineSprite != null) {
						lineSprite.color = Color.white;
					}
					break;
			}
		}

		/// <summary>
		/// 線の表示状態をセルデータに合わせて更新する.
		/// </summary>
		private void SetupLineVisible() {
			UISprite lineSprite = GetLineSprite();
			// The line that is not in use is hidden. For a terminal cell GetLineSprite returns
			// null, so both lines are hidden and nothing more happens.
			_lineDownSprite.gameObject.SetActive(lineSprite == _lineDownSprite);
			_lineUpSprite.gameObject.SetActive(lineSprite == _lineUpSprite);
			if(lineSprite == null) {
				return;
			}

			string lineSpriteName = DEFAULT_LINE_SPRITE_NAME;
			// Line sprites are chosen in priority order. Active comes first, then the pre-extra
			// match (win or other), then a normal win. Anything else keeps the default line.
			if(Data.State == TournamentCellData.CellState.Active) {
				lineSpriteName = ACTIVE_LINE_SPRITE_NAME;
			} else if(Data.IsPreExtra) {
				lineSpriteName = (Data.State == TournamentCellData.CellState.Win
					? WIN_PRE_EXTRA_LINE_SPRITE_NAME
					: PRE_EXTRA_LINE_SPRITE_NAME);
			} else if(Data.State == TournamentCellData.CellState.Win) {
				lineSpriteName = WIN_LINE_SPRITE_NAME;
			}

			lineSprite.spriteName = lineSpriteName;
		}

		/// <summary>
		/// どちらの線を使っているか.
		/// </summary>
		private UISprite GetLineSprite() {
			if(Data.IsTerminal) {
				return null;
			}
			// Any line type other than Lower uses the upward line.
			return (Data.Line == TournamentCellData.LineType.Lower ? _lineDownSprite : _lineUpSprite);
		}

		/// <summary>
		/// 次接続部のTransformを設定する.
		/// </summary>
		public void SetLineEndTransform(Transform lineEndTransform) {
			_lineEndTransform = lineEndTransform;
		}

		/// <summary>
		/// 線の位置を更新する.
		/// </summary>
		public void UpdateLine() {
			UISprite lineSprite = GetLineSprite();
			if(lineSprite == null) {
				return;
			}

			Vector3 start = _rightConnectorTransform.localPosition;
			Vector3 end;
			if(Data.IsPreExtra) {
				// For a pre-extra match, the line stops halfway to the next connector and is
				// extended 48 units to the right. With start (100, 0) and the target at (300, 40),
				// end becomes (248, 20).
				end = (start + transform.InverseTransformPoint(_lineEndTransform.position)) * 0.5f;
				end.x += 48f;
			}
			else {
				end = transform.InverseTransformPoint(_lineEndTransform.position);
			}
			// The sprite is centred between start and end and sized to span them, with 14 added to
			// the height. Start (100, 0) and end (220, -60) give centre (160, -30), width 120 and
			// height 74.
			lineSprite.transform.localPosition = (start + end) * 0.5f;
			lineSprite.width = (int)(end.x - start.x);
			lineSprite.height = (int)(Mathf.Abs(end.y - start.y) + 14f);
		}
	}
}
