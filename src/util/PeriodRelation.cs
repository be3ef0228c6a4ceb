namespace SyncPlanLite.util
{
    /// <summary>
    /// 특정 기준 구간 대비의 상대적인 관계를 나타낸다.
    ///
    /// C# Borland(C++Bulder) Hungarian
    ///
    /// 우리가 예측해오던 관계가 항상 나타나지는 않는다.
    /// 예) LIST01 - LIST10 등 DATA 의 순서가 반듯이 보장되지 않음으로 인해, 
    /// ( 적용할 리스트 )	( 적용할 자료 )	        ( CheckTable 에서 얻어진 RetValue ) 예상했던 결과와 다름 
    /// LIST05 - LIST10	- END(1) 
    /// LIST06 - LIST08	- INSIDE(1) 3
    /// LIST04 - LIST08	- START_INSIDE(4) 
    /// LIST05 - LIST12	- AFTER(3) 
    /// LIST09 - LIST02	- END_TOUCHING(2) 
    /// LIST11 - LIST02	- INSIDE(1) 11
    /// LIST11 - LIST01	- INSIDE(1) 11
    /// LIST09 - LIST02	- END_TOUCHING(2) 
    /// </summary>
    public enum PeriodRelation
    {
        After, //CP_AFTER  

        /**
    * 시작일이 같고
    * 기준일 포함구간이 끝난 후의 일수
    */

        // 5  start_touching		
        StartTouching, /* CP_START_TOUCHING  */
        /**
    * 시작일이 같고
    * 기준일 미포함구간 앞의 일수
    */

        //2 begin_inside		
        StartInside, /* CP_START_INSIDE */
        /**
    * 시작일이 같고
    * 기준일 미포함구간 뒤의 일수
    */

        //4 beginInside_end_touching		
        InsideStartTouching, //CP_INSIDE_START_TOUCHING
        /**
    * 시작일이 같고
    * 기준일 포함구간 뒤의 일수
    *	Start Date        X
    *	Validity Peroid    X----|
 */

        // 2 beginEnclosing_end_touching		
        EnclosingStartTouching, //CP_ENCLOSING_START_TOUCHING
        /**
    * 시작일이 같고
    * 시작일이 끝일보다 같거나 큰 경우
    */

        // 2 like exact_match		
        Enclosing,		
        /**
    * 종료일이 같고
    * 시작일이 유효구간보다 앞인 경우
    * Start Date		X
    * Validity Peroid		X----|	
    */

        // 3		
        EnclosingEndTouching, //CP_ENCLOSING_END_TOUCHING
        /**
    * 시작-종료일이 모두 같은 경우
    */    
        // 1		
        ExactMatch, // CP_EXACT_MATCH
        /**
    * 종료일이 같고
    * 시작일이 유효구간 뒤인 경우
    * Start Date		    X
    * Validity Peroid	X----|
    */
    
        // 3
        Inside, //CP_INSIDE
        /**
    * 종료일이 같고
    * 시작일이 유효구간 앞인 경우
    * Start Date			X
    * Validity Period	X---|
    */
    
        // 0		
        InsideEndTouching, // CP_INSIDE_END_TOUCHING
        /**
    * 종료일이 같고
    * 시작일이 유효구간 밖인 경우
    * Start Date		X
    * Validity Peroid	X---|
    */
    
        // 3
        EndInside, // CP_END_INSIDE
        /**
    * 시작일이 유효구간 뒤인 경우
    * 시작일, 종료일이 모두 다른 경우
    */    
        // 10		
        EndTouching, //CP_END_TOUCHING
        /**
    * 종료일이 같고
    * 시작일이 유효구간 앞 혹은 밖인 경우
    */
    
        // 11		
        Before, // CP_BEFORE

    /**
    * 범위 없는 경우.. -이 결과가 나온 건 통상 FRACTION 테이블에 START_PERIOD, END_PERIOD 가 INPUT 되지 않은 경우다.
    */
        None //CP_NONE
    }
}
