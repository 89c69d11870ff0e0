/*
 * Names the print-only operation items: a START/END cursor pair, four status getters and five
 * setters, numbered from 0 upward in declaration order.
 */
namespace BrivaVo
{
    namespace Library
    {
        /// <summary>
        /// 操作項目制御クラス
        /// </summary>
        public enum OperationPrintOnlyEnum
        {
            // 画面入力(印刷)
            REQ_CURSOR_SHEETPOS_COMMAND_START,
            REQ_CURSOR_SHEETPOS_COMMAND_END,

            // 状態要求(印刷)
            GET_OPAQUE_SHEET_COMMAND,
            GET_SHEET_POSITION_COMMAND,
            GET_SHEET_WIDTH_COMMAND,
            GET_SHEET_SIDE_SPACE_COMMAND,

            // 設定要求(印刷)
            SET_OPAQUE_SHEET_COMMAND,
            /// <summary>
            /// Sheet position has two setters, ACTUAL and SPECIFID, hence five setters against four
            /// getters.
            /// </summary>
            SET_SHEET_POSITION_COMMAND_ACTUAL,
            SET_SHEET_POSITION_COMMAND_SPECIFID,
            SET_SHEET_WIDTH_COMMAND,
            SET_SHEET_SIDE_SPACE_COMMAND,
        }
    }
}
