namespace BrivaVo.BN2
{
    /// <summary>
    /// BN2 キー列挙型定義
    /// </summary>
    public enum ParameterBN2Enum
    {
        // --- Maintenance params. ---
        /// <summary> パージポジション調整値</summary>
        FLUSHING_POSITION_ADJUST,
        /// <summary> インクチューブ内インク モード</summary>
        INKMODE_IN_TUBE,
        /// <summary> スリープ機能有</summary>
        SLEEP_ENABLE,
        /// <summary> ノズルチェック印刷方向</summary>
        NOZZLE_CHECK_PRINT_DIRECTION,
        /// <summary> ヘッドランク</summary>
        HEAD_RANK,
        /// <summary> アシストメディア位置合わせ機能有</summary>
        ASSIST_MEDIA_STRAIGHT_SET_ENABLE,
        /// <summary> 初期調整実施済み</summary>
        INITIAL_ADJUSTED,
        /// <summary> ポンプ回数（吸引動作）</summary>
        PUMP_TURN_COUNT_SUCTION,
        /// <summary> ポンプ回数（循環動作）</summary>
        PUMP_TURN_COUNT_CIRCULATION,
        /// <summary> ワイプ回数</summary>
        FELT_WIPING_COUNT,
        /// <summary> フェルト交換回数</summary>
        REPLACE_FELT_COUNT,
        /// <summary> ワイパーパッド交換年月日</summary>
        LAST_REPLACE_WIPERPAD_DATE,


        // --- Warning params. ---
        /// <summary>フェルト交換要警告通知　送信済み</summary>
        B_WARNING_TIME_FOR_REPLACE_FELT,
        /// <summary>キャップトップ交換要警告通知　送信済み</summary>
        B_WARNING_TIME_FOR_REPLACE_CAPTOP,
        /// <summary>インク有効期限切れ警告通知　送信済み</summary>
        B_WARNING_EXPIRED_INK,
        /// <summary>インク沈降警告通知　送信済み</summary>
        B_WARNING_INK_SHAKE,
        /// <summary>ワイパーパッド交換要警告通知　送信済み</summary>
        B_WARNING_TIME_FOR_REPLACE_WIPERPAD,
        /// <summary>前面カバーが開状態　送信済み</summary>
        B_SENSOR_OPEN_FRONT_COVER,
        /// <summary>右メンテナンスカバーが開状態　送信済み</summary>
        B_SENSOR_OPEN_MAINTENANCE_R_COVER, 
        /// <summary>左メンテナンスカバーが開状態　送信済み</summary>
        B_SENSOR_OPEN_MAINTENANCE_L_COVER,
        /// <summary>排インク瓶装着無　送信済み</summary>
        B_SENSOR_DRAIN_BOTTLE_EXIST,


        // --- Other params. ---
        /// <summary>プリセット交換時間 計測モード</summary>
        PRESET_SETTING_MULTI_SENSOR_LIGHT_RATE,
    }
}
