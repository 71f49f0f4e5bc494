// The other seat of the room, played plainly by the game server stand-in. The client sits in seat 1
// and breaks (GameMain's HallStandIn seats it there); the stand-in sits in seat 2. No game rules:
// after each ball stop the turn passes to the other seat, and on its own turn seat 2 plays the
// client's last shot back as its own (the first-power message and the ball frames, in the form the
// opponent receives them), a moment after the turn came to it, as a player aims first. It keeps no
// score and no table: a snooker turn change carries 0 to 0, a full table and a red to aim at. The
// room also answers for itself where the plain relay would not: the turn time asked for at the
// start, and the seat that quits.
using System;
using System.Collections.Generic;
using Google.Protobuf;

namespace LocalServer
{
    public sealed class OtherSeat
    {
        public const int ClientSeat = 1;
        public const int StandInSeat = 2;
        /// <summary>Seconds of a turn, as the game's turn clock (GameManager.playerTime).</summary>
        public const int TurnTime = 30;
        /// <summary>How long seat 2 aims before its shot.</summary>
        public static readonly TimeSpan AimTime = TimeSpan.FromSeconds(0.5);
        /// <summary>Snooker points on a full table (15 reds × 8 + 27); the stand-in keeps no score.</summary>
        public const int FullTable = 147;
        /// <summary>A snooker turn's target: a red (SNK_GOAL_TYPE 1), as every turn begins while reds are left.</summary>
        public const int RedBall = 1;

        readonly object mLock = new object();
        int mOperate = ClientSeat;
        int mStep;
        /// <summary>A shot was made in this turn (the client's, or seat 2's sent); before that a ball stop is no stop.</summary>
        bool mShotInTurn;
        /// <summary>The step of seat 2's turn whose shot is on its way.</summary>
        int mShotStep;
        /// <summary>The client's shot being received, as the opponent gets it; null between shots.</summary>
        List<IMessage> mShot;
        /// <summary>The client's last whole shot.</summary>
        List<IMessage> mLastShot = new List<IMessage>();

        /// <summary>Answers the room gives instead of the plain relay.</summary>
        public void SetRules(Dictionary<Type, Func<IMessage, IMessage>> rules)
        {
            rules[typeof(game_pvp_remain_time_tos)] = msg => new game_pvp_remain_time_toc { Time = TurnTime };
            rules[typeof(game_quit_room_req_tos)] = msg => new game_quit_room_req_toc { OptInfo = new s_opt_info { SeatId = ClientSeat } };
        }

        /// <summary>
        /// Takes a message from the client and returns what the room sends back besides the relay:
        /// a shot is kept; a ball stop after a shot in the turn passes the turn (a stop report before
        /// any shot, such as the table sync the client replays when the turn changes, is no stop).
        /// When the turn comes to seat 2, shot is its shot (the client's last one), to send after
        /// AimTime and then report with Shot; otherwise null.
        /// </summary>
        public List<IMessage> Answer(IMessage msg, out List<IMessage> shot)
        {
            List<IMessage> answer = new List<IMessage>();
            shot = null;
            lock (mLock)
            {
                if (msg is game_first_power_dir_syn_tos first)
                {
                    mShot = new List<IMessage> { new game_first_power_dir_syn_toc { Status = { first.Status } } };
                    mShotInTurn = true;
                }
                else if (msg is game_snk_first_power_dir_syn_tos snkFirst)
                {
                    mShot = new List<IMessage> { new game_snk_first_power_dir_syn_toc { Status = { snkFirst.Status } } };
                    mShotInTurn = true;
                }
                else if (msg is game_self_power_dir_syn_tos frame && mShot != null)
                {
                    mShot.Add(new game_opponent_power_dir_syn_toc { Status = { frame.Status } });
                }
                else if (msg is game_snk_ball_status_syn_tos snkFrame && mShot != null)
                {
                    mShot.Add(new game_snk_ball_status_syn_toc { Status = { snkFrame.Status } });
                }
                else if ((msg is game_ball_stop_req_tos || msg is game_snk_ball_stop_req_tos) && mShotInTurn)
                {
                    mShotInTurn = false;
                    if (mShot != null)
                    {
                        mLastShot = mShot;
                        mShot = null;
                    }
                    mOperate = mOperate == ClientSeat ? StandInSeat : ClientSeat;
                    mStep++;
                    if (msg is game_ball_stop_req_tos)
                    {
                        answer.Add(new game_change_player_notify { HitPos = mOperate, Step = mStep });
                    }
                    else
                    {
                        answer.Add(new game_snk_change_player_notify { HitPos = mOperate, Step = mStep, GoalType = RedBall, Score = { 0, 0 }, SurplusScore = FullTable });
                    }
                    if (mOperate == StandInSeat)
                    {
                        shot = mLastShot;
                        mShotStep = mStep;
                    }
                }
            }
            return answer;
        }

        /// <summary>Seat 2's shot has been sent: the balls move in its turn (if the turn is still its own).</summary>
        public void Shot()
        {
            lock (mLock)
            {
                mShotInTurn |= mOperate == StandInSeat && mStep == mShotStep;
            }
        }
    }
}
