namespace BrivaVo.BN2
{
    /// <summary>
    /// オペレーションIDの列挙型
    /// </summary>
    public enum OperationBN2Enum
    {
        /// <summary>パージポジション調整値 取得</summary> 
        GET_FLUSHING_POSITION_ADJUST_COMMAND,
        /// <summary>インクチューブ内インクモード 取得</summary> 
        GET_INKMODE_IN_TUBE_COMMAND,
        /// <summary>スリープ機能有無 取得</summary> 
        GET_SLEEP_ENABLE_COMMAND,
        /// <summary>ノズルチェック印刷方向 取得</summary> 
        GET_NOZZLE_CHECK_PRINT_DIRECTION_COMMAND,
        /// <summary>ヘッドランク 取得</summary> 
        GET_HEAD_RANK_COMMAND,
        /// <summary>アシストメディア位置合わせ機能有無 取得</summary> 
        GET_ASSIST_MEDIA_STRAIGHT_SET_ENABLE_COMMAND,
        /// <summary>初期調整実施有無 取得</summary> 
        GET_INITIAL_ADJUSTED_COMMAND,
        /// <summary>ポンプ回数（吸引動作）取得</summary> 
        GET_PUMP_TURN_COUNT_COMMAND_SUCTION,
        /// <summary>ポンプ回数（循環動作）取得</summary> 
        GET_PUMP_TURN_COUNT_COMMAND_CIRCULATION,
        /// <summary>ワイプ回数 取得</summary> 
        GET_FELT_WIPING_COUNT_COMMAND,
        /// <summary>フェルト交換回数 取得</summary> 
        GET_REPLACE_FELT_COUNT_COMMAND,
        /// <summary>ワイパーパッド交換年月日 取得</summary> 
        GET_LAST_REPLACE_WIPERPAD_DATE_COMMAND,
        /// <summary>プリセット交換時間 クロップカットのみチェック 取得</summary>
        REQ_CROPSENSOR_CURSOR_COMMAND_CUT_ONLY_CHECK,
        /// <summary>インク沈降警告クリア 実行</summary> 
        REQ_CLEAR_INK_SHAKE_COMMAND,
        /// <summary>ポンプ回数（吸引動作）初期化 実行</summary> 
        REQ_PUMP_TURN_COUNT_COMMAND_SUCTION,
        /// <summary>ポンプ回数（循環動作）初期化 実行</summary> 
        REQ_PUMP_TURN_COUNT_COMMAND_CIRCULATION,
        /// <summary>ワイプ回数初期化 実行</summary> 
        REQ_FELT_WIPING_COUNT_COMMAND,
        /// <summary>フェルト交換回数初期化 実行</summary> 
        REQ_REPLACE_FELT_COUNT_COMMAND,
        /// <summary>ワイパーパッド交換年月日初期化 実行</summary> 
        REQ_LAST_REPLACE_WIPERPAD_DATE_COMMAND,
        /// <summary>スリープ機能有無 設定</summary> 
        SET_SLEEP_ENABLE_COMMAND,
        /// <summary>ノズルチェック印刷方向 設定</summary> 
        SET_NOZZLE_CHECK_PRINT_DIRECTION_COMMAND,
        /// <summary>ヘッドランク 設定</summary> 
        SET_HEAD_RANK_COMMAND,
        /// <summary>アシストメディア位置合わせ機能有無 設定</summary> 
        SET_ASSIST_MEDIA_STRAIGHT_SET_ENABLE_COMMAND,
        /// <summary>初期調整実施有無 設定</summary> 
        SET_INITIAL_ADJUSTED_COMMAND,
        /// <summary>発動モード 取得</summary> 
        GET_PRESET_SETTING_MULTI_SENSOR_LIGHT_RATE_ID,
        /// <summary>工場出荷</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_FILL_INK_FACTORY,
        /// <summary>MAXⅡ 4色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_FILL_INK_MAX2_4COLOR,
        /// <summary>MAXⅡ 5色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_FILL_INK_MAX2_5COLOR,
        /// <summary>MAXⅢ 4色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_FILL_INK_MAX3_4COLOR,
        /// <summary>MAXⅢ 5色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_FILL_INK_MAX3_5COLOR,
        /// <summary>Pigment 4色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_FILL_INK_PIG_4COLOR,
        /// <summary>S-PG 5色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_FILL_INK_S_PG_5COLOR,

        // ヘッドクリーニング（洗浄のみ）
        /// <summary>工場出荷</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_WASH_HEAD_FACTORY,
        /// <summary>MAXⅡ 4色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_WASH_HEAD_MAX2_4COLOR,
        /// <summary>MAXⅡ 5色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_WASH_HEAD_MAX2_5COLOR,
        /// <summary>MAXⅢ 4色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_WASH_HEAD_MAX3_4COLOR,
        /// <summary>MAXⅢ 5色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_WASH_HEAD_MAX3_5COLOR,
        /// <summary>Pigment 4色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_WASH_HEAD_PIG_4COLOR,
        /// <summary>S-PG 5色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_WASH_HEAD_S_PG_5COLOR,

        // ポンプアップ
        /// <summary>工場出荷</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_PUMP_UP_FACTORY,
        /// <summary>MAXⅡ 4色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_PUMP_UP_MAX2_4COLOR,
        /// <summary>MAXⅡ 5色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_PUMP_UP_MAX2_5COLOR,
        /// <summary>MAXⅢ 4色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_PUMP_UP_MAX3_4COLOR,
        /// <summary>MAXⅢ 5色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_PUMP_UP_MAX3_5COLOR,
        /// <summary>Pigment 4色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_PUMP_UP_PIG_4COLOR,
        /// <summary>S-PG 5色</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_PUMP_UP_S_PG_5COLOR,


        /// <summary>UV Care</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_CLEANING_UVCARE_ID,
        /// <summary>フェルト交換</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_REPLACE_FELT,
        /// <summary>キャップトップ交換</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_REPLACE_CAPTOP,
        /// <summary>ワイパーパッド交換</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_REPLACE_WIPERPAD,
        /// <summary>ライトチョーク</summary>
        REQ_MAINTENANCE_SEQUENCE_COMMAND_CLEANING_LIGHT_CHOKE_HEAD,
    }
}
