/*
 * Static snooker-mode helpers: table bounds, fixed spot and pocket positions, ball numbering,
 * target selection and scoring. Every ID is derived from GameManager.Instance.RedBallNum (N): reds
 * are 1..N, the six colours are N+1..N+6, and N+7 and N+8 are target markers rather than balls.
 * SetTarget and SetFreeTaget write TargetID and PreTargetID on Singleton<TableDataSnk>, and
 * AddScore, IsFault and NullFaultScore then read TargetID to judge each pot. The lowest ball still
 * on the table comes from SpawnBallsScriptSnk.MinBallID, which is looked up lazily through
 * GetSpawnBallsScript.
 */
using UnityEngine;
using System;
using GameMain;
using QualeZo;
using System.Collections.Generic;
using System.Linq;

public class GameUtilsSnk
{
    /// <summary>
    /// Bounds on the x axis are named top/bottom and those on the y axis left/right; isBallInTable2
    /// widens each one by SnkModeScale.
    /// </summary>
    public static float tableTopX = 5.417f;
    public static float tableBottomX = -5.369f;
    public static float tableLeftY = -3.278f;
    public static float tableRightY = 1.982f;

    /// <summary>
    /// Spot positions for the colours; InitBallsPosSnk and ReturnColorBallPos copy these values,
    /// and all of them share z = -0.24.
    /// </summary>
    public static Vector3 WhiteBallInitPosSnk = new Vector3( -2.85f, -1.21f, -0.24f );
    public static Vector3 InitPosSnk = new Vector3( 2.343f, -0.69f, -0.24f );
    public static Vector3 SnkYellowBallPos = new Vector3( -2.8f, -1.77f, -0.24f );
    public static Vector3 SnkGreenBallPos = new Vector3( -2.8f, 0.39f, -0.24f );
    public static Vector3 SnkCoffeeBallPos = new Vector3( -2.8f, -0.69f, -0.24f );
    public static Vector3 SnkBlueBallPos = new Vector3( 0f, -0.69f, -0.24f );
    public static Vector3 SnkPinkBallPos = new Vector3( 2f, -0.69f, -0.24f );
    public static Vector3 SnkBlackBallPos = new Vector3( 4.7f, -0.69f, -0.24f );
    /// <summary>
    /// The first read of GetSpawnBallsScript fills this cache; if no object named "SpawnBalls"
    /// exists, GameObject.Find returns null and GetComponent throws NullReferenceException.
    /// </summary>
    private static SpawnBallsScriptSnk m_spawnBallsScript;
    private static SpawnBallsScriptSnk GetSpawnBallsScript
    {
        get
        {
            if (m_spawnBallsScript == null) {
                m_spawnBallsScript = GameObject.Find("SpawnBalls").GetComponent<SpawnBallsScriptSnk>();
            }
            return m_spawnBallsScript;
        }
    }
    /// <summary>
    /// SnkModeScale is the outward margin that isBallInTable2 allows past the table bounds.
    /// </summary>
    public static float SnkModeScale = 0.3f;
    public static float MoveRadius = 0.844f;
    public static float ShadowScale = 1.4f;
    public static float LightCycleScale = 0.7f;
    /// <summary>
    /// These three six-entry arrays line up by index: matching entries share x and differ slightly
    /// in y, and the two entries at x = 0.555 get the smaller 0.38 scale.
    /// </summary>
    public static Vector3[] CheckPotsArrPosSnk = { new Vector3(-4.444f, 1.839f, 0),
                                                new Vector3(-4.456f, -3.126f, 0),
                                                new Vector3(5.619f, 1.839f, 0 ),
                                                new Vector3(0.555f, 1.897f, 0 ),
                                                new Vector3(5.619f, -3.126f, 0),
                                                new Vector3(0.555f, -3.1845f, 0 ) };
    public static Vector3[] PotsArrPosSnk = { new Vector3( -4.658f, 2.021f, 0.2f ),
                                              new Vector3( -4.648f, -3.323f, 0.2f),
                                              new Vector3( 5.828f, 2.021f, 0.2f ),
                                              new Vector3( 0.555f, 2.109f, 0.2f ),
                                              new Vector3( 5.828f, -3.325f, 0.2f ),
                                              new Vector3( 0.555f, -3.402f, 0.2f ) };
    public static float[] PotsArrScaleSnk = { 0.48f, 0.48f, 0.48f, 0.38f, 0.48f, 0.38f };

    /// <summary>
    /// The first entry equals WhiteBallInitPosSnk, the fifth equals InitPosSnk, and the last three
    /// equal the yellow, coffee and green spots.
    /// </summary>
    public static Vector3[] AiAutoMovePos = { new Vector3( -2.85f, -1.21f, -0.24f ),
                                            new Vector3(-2.85f, -0.18f, -0.24f ),
                                            new Vector3(-3.34f, -0.08f, -0.24f ),
                                            new Vector3( -3.34f, -1.18f, -0.24f ),
                                            new Vector3( 2.343f, -0.69f, -0.24f ),
                                            new Vector3( -2.8f, -1.77f, -0.24f ),
                                            new Vector3( -2.8f, -0.69f, -0.24f ),
                                            new Vector3( -2.8f, 0.39f, -0.24f ) };
    /// <summary>
    /// Returns RedBallNum + 6 positions indexed by ball ID minus one: reds at 0..N-1, then the six
    /// colours. The tables below hold 15 entries, so RedBallNum must be between 0 and 15 or the
    /// loop throws ArgumentOutOfRangeException.
    /// </summary>
    public static Vector3[] InitBallsPosSnk( Vector3 initPos, float radius )
    {
        Log.Info( "radius  " + radius );
        Vector3[] ballsPos = new Vector3[ GameManager.Instance.RedBallNum + 6 ];

        // Row offsets of 0,2,2,4,4,4,... give rows of 1,2,3,4,5 balls. Each row index is later
        // scaled by radius*0.8675 along x.
        List<int> rowNum = new List<int>();
        rowNum.Add( 0 );
        rowNum.Add( 2 );
        rowNum.Add( 2 );
        rowNum.Add( 4 );
        rowNum.Add( 4 );
        rowNum.Add( 4 );
        rowNum.Add( 6 );
        rowNum.Add( 6 );
        rowNum.Add( 6 );
        rowNum.Add( 6 );
        rowNum.Add( 8 );
        rowNum.Add( 8 );
        rowNum.Add( 8 );
        rowNum.Add( 8 );
        rowNum.Add( 8 );

        // Offsets across the row in units of radius; a step of 2 between neighbours places balls
        // of one row 2*radius apart in y.
        List<int> colNum = new List<int>();
        colNum.Add( 0 );
        colNum.Add( 1 );
        colNum.Add( -1 );
        colNum.Add( 0 );
        colNum.Add( 2 );
        colNum.Add( -2 );
        colNum.Add( 1 );
        colNum.Add( -1 );
        colNum.Add( 3 );
        colNum.Add( -3 );
        colNum.Add( 0 );
        colNum.Add( 2 );
        colNum.Add( -2 );
        colNum.Add( 4 );
        colNum.Add( -4 );

        for ( int i = 0; i < GameManager.Instance.RedBallNum; i++ )
        {
            // Example with radius 0.1: red index 4 has rowNum 4 and colNum 2, giving (initPos.x +
            // 0.347, initPos.y + 0.2, initPos.z).
            ballsPos[ i ] = new Vector3( initPos.x + radius * rowNum[i] * 0.8675f, initPos.y + radius * colNum[i], initPos.z );
        }

        // Colours go at their ID minus one. With fewer than 15 reds only the first N triangle
        // slots are used, and the colours follow directly after.
        ballsPos[ReturnYellowBallID() - 1] = SnkYellowBallPos;
        ballsPos[ReturnGreenBallID() - 1] = SnkGreenBallPos;
        ballsPos[ReturnCoffeeBallID() - 1] = SnkCoffeeBallPos;
        ballsPos[ReturnBlueBallID() - 1] = SnkBlueBallPos;
        ballsPos[ReturnPinkBallID() - 1] = SnkPinkBallPos;
        ballsPos[ReturnBlackBallID() - 1] = SnkBlackBallPos;

        return ballsPos;
    }

    /// <summary>
    /// The enum values double as point values, which ReturnBallScore gets by casting.
    /// </summary>
    enum EBallScore
    {
        Red = 1,
        Yellow = 2,
        Green = 3,
        Coffee = 4,
        Blue = 5,
        Pink = 6,
        Black = 7
    }

    /// <summary>
    /// The constant 1 is the "any red" marker stored in PreTargetID by SetTarget; IsRedBall, not
    /// this ID, decides whether an ID is red.
    /// </summary>
    public static int ReturnRedBallID()
    {
        return 1;
    }

    /// <summary>
    /// With N = 15: yellow is 16, green 17, coffee 18, blue 19, pink 20 and black 21.
    /// </summary>
    public static int ReturnYellowBallID()
    {
        return GameManager.Instance.RedBallNum + 1;
    }
    public static int ReturnGreenBallID()
    {
        return GameManager.Instance.RedBallNum + 2;
    }
    public static int ReturnCoffeeBallID()
    {
        return GameManager.Instance.RedBallNum + 3;
    }
    public static int ReturnBlueBallID()
    {
        return GameManager.Instance.RedBallNum + 4;
    }
    public static int ReturnPinkBallID()
    {
        return GameManager.Instance.RedBallNum + 5;
    }
    public static int ReturnBlackBallID()
    {
        return GameManager.Instance.RedBallNum + 6;
    }
    /// <summary>
    /// N+7 ("any colour") and N+8 (free ball) are only stored as targets; InitBallsPosSnk gives
    /// them no slot.
    /// </summary>
    public static int ReturnColorBallID()
    {
        return GameManager.Instance.RedBallNum + 7;
    }
    public static int ReturnFreeBallID()
    {
        return GameManager.Instance.RedBallNum + 8;
    }
    public static bool IsRedBall( int ballID )
    {
        return ( ballID <= GameManager.Instance.RedBallNum && ballID >= 1 );
    }
    public static bool IsColorBall( int targetID )
    {
        return targetID == ReturnColorBallID();
    }
    public static bool IsFreeBall( int targetID )
    {
        return targetID == ReturnFreeBallID();
    }
    /// <summary>
    /// True only for the six colour IDs N+1..N+6, which excludes the two marker IDs.
    /// </summary>
    public static bool IsOtherBall( int tagID )
    {
        return tagID > GameManager.Instance.RedBallNum
            && tagID < ReturnColorBallID();
    }
    /// <summary>
    /// Returns true when any red is hit while a red is targeted, any colour while the colour marker
    /// is targeted, any ball while a free ball is targeted, or exactly the targeted ball. With
    /// target 20 (pink), a hit on 21 returns false.
    /// </summary>
    public static bool IsTargetBall( int hitBall, int targetBall )
    {
        bool isCorrect = false;

        if ( IsRedBall( hitBall ) &&
            IsRedBall( targetBall ) )
        {
            isCorrect = true;
            return isCorrect;
        }
        else if ( IsColorBall( targetBall ) &&
            IsOtherBall( hitBall ) )
        {
            isCorrect = true;
            return isCorrect;
        }
        else if ( IsFreeBall( targetBall ) )
        {
            isCorrect = true;
            return isCorrect;
        }
        else if ( hitBall == targetBall )
        {
            isCorrect = true;
            return isCorrect;
        }
        return isCorrect;
    }
    /// <summary>
    /// On the first call the target becomes MinBallID. After that, PreTargetID drives the next
    /// target: red goes to the colour marker, the colour marker goes to MinBallID, and a free ball
    /// goes to the colour marker. A specific colour ID leaves both fields unchanged. Only the first
    /// call returns the new target; later calls return 1.
    /// </summary>
    public static int SetTarget( bool isFirst = true )
    {
        int checkID = ReturnRedBallID();
        if ( isFirst )
        {
            checkID = GetSpawnBallsScript.MinBallID();
            Singleton<TableDataSnk>.Instance.TargetID = checkID;
            Singleton<TableDataSnk>.Instance.PreTargetID = checkID;
            return checkID;
        }
        if ( IsRedBall(Singleton<TableDataSnk>.Instance.PreTargetID))
        {
            Singleton<TableDataSnk>.Instance.TargetID = ReturnColorBallID();
            Singleton<TableDataSnk>.Instance.PreTargetID = ReturnColorBallID();
        }
        else if ( IsColorBall( Singleton<TableDataSnk>.Instance.PreTargetID ) )
        {
            // PreTargetID is set to 1 whatever MinBallID returns, so the next call always moves on
            // to the colour marker.
            Singleton<TableDataSnk>.Instance.TargetID = GetSpawnBallsScript.MinBallID();
            Singleton<TableDataSnk>.Instance.PreTargetID = ReturnRedBallID();
        }
        else if ( IsFreeBall(Singleton<TableDataSnk>.Instance.PreTargetID ))
        {
            Singleton<TableDataSnk>.Instance.TargetID = ReturnColorBallID();
            Singleton<TableDataSnk>.Instance.PreTargetID = ReturnColorBallID();
        }
        return checkID;
    }
    //自由球
    public static void SetFreeTaget()
    {
        // With both fields set to the free marker, IsTargetBall accepts any ball and AddScore
        // scores the pot as MinBallID's ball. The next SetTarget then moves to the colour marker.
        Singleton<TableDataSnk>.Instance.TargetID = ReturnFreeBallID();
        Singleton<TableDataSnk>.Instance.PreTargetID = ReturnFreeBallID();
    }
    public static int ReturnBallScore( int tagID )
    {
        // IDs that are neither red nor one of the six colours (the markers, or any other value)
        // score -4.
        int score = -4;
        if ( IsRedBall( tagID ) )
        {
            score = ( int ) ( EBallScore.Red );
            return score;
        }
        if ( tagID == ReturnYellowBallID() )
        {
            score = ( int ) ( EBallScore.Yellow );
            return score;
        }
        if ( tagID == ReturnGreenBallID() )
        {
            score = ( int ) ( EBallScore.Green );
            return score;
        }
        if ( tagID == ReturnCoffeeBallID() )
        {
            score = ( int ) ( EBallScore.Coffee );
            return score;
        }
        if ( tagID == ReturnBlueBallID() )
        {
            score = ( int ) ( EBallScore.Blue );
            return score;
        }
        if ( tagID == ReturnPinkBallID() )
        {
            score = ( int ) ( EBallScore.Pink );
            return score;
        }
        if ( tagID == ReturnBlackBallID() )
        {
            score = ( int ) ( EBallScore.Black );
            return score;
        }
        return score;
    }

    /// <summary>
    /// Positive return means points for a legal pot; negative means a foul penalty. The pot is a
    /// foul when isFault is set, when a red is targeted and a non-red drops, or when the colour
    /// marker is targeted and a non-colour drops. When a specific colour is targeted, only the
    /// caller's isFault can mark a foul here.
    /// </summary>
    public static int AddScore( int tagID, bool isFault = false )
    {
        int score = 0;
        score = ReturnBallScore( tagID );

        bool isNull = isFault;
        if ( false == isNull )
        {
            if ( IsRedBall( Singleton<TableDataSnk>.Instance.TargetID ) )
            {
                if ( !IsRedBall( tagID ) )
                {
                    isNull = true;
                }
            }
            if ( IsColorBall( Singleton<TableDataSnk>.Instance.TargetID ) )
            {
                if ( !IsOtherBall( tagID ) )
                {
                    isNull = true;
                }
            }
            if ( IsFreeBall( Singleton<TableDataSnk>.Instance.TargetID ) )
            {
                // Under a free ball, the pot scores as the lowest ball on the table; with a red
                // still present this is 1.
                score = ReturnBallScore(GetSpawnBallsScript.MinBallID() );
            }
        }


        // A foul costs at least 4. Example: red targeted and pink potted gives -6, while yellow
        // potted gives -4.
        if ( isNull )
        {
            if ( score < ( int ) ( EBallScore.Coffee ) )
            {
                score = -( int ) ( EBallScore.Coffee );
            }
            else
            {
                //反分数
                score *= -1;
            }
        }

        return score;
    }
    //自由球
    //空杆 除去黄绿咖
    public static int NullFaultScore()
    {
        // The penalty is a positive value of at least 4. A specific colour target gives max(its
        // value, 4), e.g. 7 for black. A free-ball target uses MinBallID's value. A red or
        // colour-marker target gives 4.
        int score = ( int ) ( EBallScore.Coffee );
        if ( IsOtherBall( Singleton<TableDataSnk>.Instance.TargetID ) )
        {
            score = Math.Max( ReturnBallScore( Singleton<TableDataSnk>.Instance.TargetID ), score );
        }
        else if ( IsColorBall( Singleton<TableDataSnk>.Instance.TargetID ) )
        {
            score = ( int ) ( EBallScore.Coffee );
        }
        else if ( IsFreeBall( Singleton<TableDataSnk>.Instance.TargetID ) )
        {
            score = Math.Max( ReturnBallScore(GetSpawnBallsScript.MinBallID() ), score );
        }

        return score;
    }
   //白球落袋 参数有此色球则按该色球计算
    public static int WhiteBallInFaultScore( int targetBallID = -1 )
    {
        // -1 means no ball was named, so the lowest ball on the table sets the value. With pink
        // named the result is 6; with yellow (2) it is raised to 4.
        int score = ( int ) ( EBallScore.Coffee );
        if (targetBallID == -1)
        {
            score = Math.Max( ReturnBallScore(GetSpawnBallsScript.MinBallID() ), score );
		}
        else
        {
            score = Math.Max( ReturnBallScore( targetBallID ), score );
        }

        return score;
    }
    /// <summary>
    /// The checks run in order and the last applicable one wins. With a red target, any non-red is
    /// a foul; with the colour marker, only a red is; with a specific colour, any other ID is. A
    /// free-ball target never reports a foul.
    /// </summary>
    public static bool IsFault( int tagID )
    {
        bool isFault = false;

        if ( IsRedBall(Singleton<TableDataSnk>.Instance.TargetID) &&
            !IsRedBall(tagID) )
        {
            isFault = true;
        }
        if ( IsColorBall( Singleton<TableDataSnk>.Instance.TargetID ) &&
         IsRedBall( tagID ) )
        {
            isFault = true;
        }
        if ( IsOtherBall( Singleton<TableDataSnk>.Instance.TargetID ) )
        {
            // Example: target 21 (black) and tagID 20 (pink) gives true.
            isFault = ( false == ( tagID == Singleton<TableDataSnk>.Instance.TargetID ) );
        }
        return isFault;
    }

    public static Vector3 ReturnColorBallPos( int ballID)
    {
        // Reds, markers and unknown IDs get Vector3.zero because none of the checks match them.
        Vector3 ballPos = Vector3.zero;

        if ( ballID == ReturnYellowBallID() )
        {
            ballPos = SnkYellowBallPos;
        }
        if ( ballID == ReturnGreenBallID() )
        {
            ballPos = SnkGreenBallPos;
        }
        if ( ballID == ReturnCoffeeBallID() )
        {
            ballPos = SnkCoffeeBallPos;
        }
        if ( ballID == ReturnBlueBallID() )
        {
            ballPos = SnkBlueBallPos;
        }
        if ( ballID == ReturnPinkBallID() )
        {
            ballPos = SnkPinkBallPos;
        }
        if ( ballID == ReturnBlackBallID() )
        {
            ballPos = SnkBlackBallPos;
        }
        return ballPos;
    }

    /// <summary>
    /// Components are 0-255 values packed into a Vector3 rather than a normalised Color. Any ID
    /// that is not red or a colour, such as the cue ball or a marker, gets white.
    /// </summary>
    public static Vector3 GetColor( int ballNumber )
    {
        if ( IsRedBall( ballNumber ) )
        {
            Vector3 ballColor = new Vector3();
            ballColor.x = 239;
            ballColor.y = 24;
            ballColor.z = 41;

            return ballColor;
        }

        if ( ballNumber == ReturnYellowBallID() )
        {
            Vector3 ballColor = new Vector3();
            ballColor.x = 247;
            ballColor.y = 207;
            ballColor.z = 66;

            return ballColor;
        }

        if ( ballNumber == ReturnGreenBallID() )
        {
            Vector3 ballColor = new Vector3();
            ballColor.x = 28;
            ballColor.y = 157;
            ballColor.z = 37;

            return ballColor;
        }

        if ( ballNumber == ReturnCoffeeBallID() )
        {
            Vector3 ballColor = new Vector3();
            ballColor.x = 100;
            ballColor.y = 45;
            ballColor.z = 30;

            return ballColor;
        }

        if ( ballNumber == ReturnBlueBallID() )
        {
            Vector3 ballColor = new Vector3();
            ballColor.x = 31;
            ballColor.y = 103;
            ballColor.z = 237;

            return ballColor;
        }

        if ( ballNumber == ReturnPinkBallID() )
        {
            Vector3 ballColor = new Vector3();
            ballColor.x = 255;
            ballColor.y = 105;
            ballColor.z = 180;

            return ballColor;
        }

        if ( ballNumber == ReturnBlackBallID() )
        {
            Vector3 ballColor = new Vector3();
            ballColor.x = 0;
            ballColor.y = 0;
            ballColor.z = 0;

            return ballColor;
        }
        Vector3 whiteColor = new Vector3();
        whiteColor.x = 255;
        whiteColor.y = 255;
        whiteColor.z = 255;

        return whiteColor;
    }

    public static bool isBallInTable2( GameObject ball )
    {
        // Example with margin 0.3: a ball counts as on the table for x in -5.669..5.717 and y in
        // -3.578..2.282, inclusive.
        if ( ball == null )
        {
            return false;
        }
        if ( ( ball.transform.position.x < tableBottomX - SnkModeScale ) || ( ball.transform.position.x > tableTopX + SnkModeScale ) ||
           ( ball.transform.position.y < tableLeftY - SnkModeScale ) || ball.transform.position.y > tableRightY + SnkModeScale )
        {
            return false;
        }
        return true;
    }

}
