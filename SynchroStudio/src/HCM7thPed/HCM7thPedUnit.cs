namespace HCM7thPed
{
    /// <summary>상수값 (360p)</summary>
    public class HCM7thPedUnit
    {
        /// <summary>
        /// Default crosswalk width for the simulation. It is an int, so dividing it by another int
        /// truncates unless the caller casts to double.
        /// </summary>
        public static readonly int HCM7th_SIM_DEFAULT_CRASSWALK_WIDTH_F = 120;

        /// <summary>
        /// Default waiting area size for the simulation. It is also an int, so the same truncation
        /// applies.
        /// </summary>
        public static readonly int HCM7th_SIM_DEFAULT_WAITING_AREA_SIZE_F = 90;

        //! @brief 교행 점멸 표지 추가 시간(초)
        public static readonly int HCM7th_WALK_ON_DONT_WALK_TIME = 40;

        //! @brief 보행자 대기(평방피트, 360p)
        public static readonly double HCM7th_WAITING_PED_AREA = 5.0;

        //! @brief 한 횡단보도를 횡단하는데 걸리는 평균 시간(초, 380p)
        public static readonly double HCM7th_AVARAGE_CIRCULATION_TIME = 4.0;

        //! @brief 차량이나 데드스페이스로 간주되는 보행 평방 피트
        public static readonly int HCM7th_VEH_OCCUPIED_PED_SPACE = 40; //(평방피트, 408p)

        /// <summary>
        /// Unlike the int area constants, this is a double, so its fractional value is kept in
        /// calculations.
        /// </summary>
        public static readonly double HCM7th_MINUTE_PED_AREA = 0.1; //(평방피트, 400p)

        //! @brief 보행자장치 없음
        public static readonly int HCM7th_PED_NONE_CONTROL = 0;

        //! @brief 보행자 신호제어 방식 - 차량감응식
        public static readonly int HCM7th_PED_ACTUATED = 1;

        //! @brief 보행자 신호제어 방식 - 고정식
        public static readonly int HCM7th_PED_PRETIMED = 2;

        //! @brief 보행자 신호제어 방식 - 차량감응식(No Pedestrian Actuation)
        public static readonly int HCM7th_PED_ACTUATED_REST_IN_WALK = 3;

        //! @brief 보행자 신호제어 방식 - 차량감응식(No Signal Head)
        public static readonly int HCM7th_PED_NO_SIGNAL_HEAD = 4;

        //! @brief 보행자신호표시기 제어유형 스트링 목록
        public static readonly string[] HCM7th_PED_CONTROL_STRINGS = { "None", "Actuated", "Pretimed", "Act+Rest", "No signal" };
    }
}
