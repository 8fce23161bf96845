using System.Collections.Generic;

namespace Cute
{
	/// <summary>
	/// Cute共通のエラー状態を無視する場合に使用する、エラーステータスを格納するリストのクラス.
	/// </summary>
	internal class SkipCuteCheckResultCodes
	{
		private List<int> resultCodes = new List<int> ();

        private bool skipAll = false;

        public void setSkipAll(bool pSkipAll)
        {
            skipAll = pSkipAll;
        }
        
        public bool isSkipAll()
        {
            return skipAll;
        }

        /// <summary>
		/// resultCodesに引数を追加する.
		/// </summary>
		/// <param name="resultCode">リストに追加する整数値.</param>
		public void Add (int resultCode)
		{
			// Duplicates are kept; Contains reports true either way.
			resultCodes.Add (resultCode);
		}

		/// <summary>
		/// resultCodesに複数のリストを追加する.
		/// </summary>
		public void Add (List<int> pResultCodes)
		{
			resultCodes.AddRange (pResultCodes);
		}

		/// <summary>
		/// resultCodesに引数が含まれているかを判定する.
		/// </summary>
		/// <returns><c>true</c> if the code is contained, <c>false</c> otherwise.</returns>
		/// <param name="resultCode">Result code.</param>
		public bool Contains (int resultCode)
		{
			return resultCodes.Contains(resultCode);
		}

		/// <summary>
		/// メモリクリアしたいタイミングで呼び出す、resultCodesをクリアする.
		/// </summary>
		public void Clear ()
		{
			resultCodes.Clear ();
		}
	}
}
