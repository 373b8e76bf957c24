/*
 * Runs one throw of an object at a basket, from swipe input through flight, landing, bounce and
 * the start of the next turn. OnPtrDown, OnPtrMove and OnPtrUp turn a swipe into a sideways curve
 * (m_ball_mid) and a wind or magnet drift (m_ball_end), then switch the state to TOSS. Each update
 * call then moves the ball along a two-half parabola for BALL_DUR seconds, decides whether it hit
 * the rim or landed in the basket, and plays the landing, optional bounce and wait phases.
 * Progress is reported through Evt events. create must run first, because m_info, the rim height
 * and the collision edges all come from it.
 */
using System;
using UnityEngine;

public class Level
{

    /// <summary>
    /// Chooses when the thrown object is removed. DESTROY_ON_TOUCH fires on the first
    /// landing-animation frame. DESTROY_BEFORE_BOUNCE fires when the bounce starts, or in the
    /// settle phase if there is no bounce.
    /// </summary>
    private enum DestroyBehaviour : int
    {
        DO_NOTHING = 0,
        DESTROY_ON_TOUCH = 1,
        DESTROY_BEFORE_BOUNCE = 2,
    }

    /// <summary>
    /// NONE and INPUT accept pointer input and make update return at once. OnPtrUp sets TOSS. The
    /// landing animation sets LAND, and the post-landing countdown sets WAIT.
    /// </summary>
    private enum State : int
    {
        NONE = 0,
        INPUT = 1,
        TOSS = 2,
        LAND = 3,
        SPLASH = 4,
        WAIT = 5,
    }

    public LevelDefs.LevelInfo m_info;
    /// <summary>
    /// m_velocity, m_g_up, m_g_down and m_location are set by initVelocity and advanced each flight
    /// frame by updatePosByVlocity, separately from the analytic m_ball_pos.
    /// </summary>
    public v3f m_velocity = new v3f(0f, 0f, 0f);
    private v3f m_ball_dir;
    public v2f m_g_up = new v2f(0, 0);
    public v2f m_g_down = new v2f(0, 0);
    public v3f m_location = new v3f(0, 0, 0);

    /// <summary>
    /// m_ball_mid is the swipe curve and m_ball_end is the wind or magnet drift. Together they put
    /// the ball at x = 160 + m_ball_mid + m_ball_end when the flight ends.
    /// </summary>
    public float m_ball_end;
    public float m_ball_mid;
    public v3f m_ball_pos;
    /// <summary>
    /// A negative value means no flight is running; otherwise it counts seconds since release.
    /// </summary>
    public float m_ball_time;
    public float m_ball_x_mod;
    /// <summary>
    /// Wind direction is 0 or 1. Direction 0 gives positive drift and a positive getWindSpeed, but
    /// negated scroll targets.
    /// </summary>
    public int m_active_wind;
    public float m_wind_accel_rate;
    public float m_defaultBasket = 1;

    /// <summary>
    /// The x of 160 and y of 32 match the constants that update hardcodes for the start of the
    /// path.
    /// </summary>
    public static v3f BALL_START_POS = new v3f(160f, 32f, 0f);
    public static float BALL_CURVE = 240f;
    public static float WIND_POWER = 200f;
    public static int MAX_WIND = 6;
    public static float DEFAULT_TOSS_HEIGHT = 140f;
    public static float BALL_DUR = 1.5f;
    /// <summary>
    /// Static initializers run in textual order, so BALL_DUR must stay declared above this line.
    /// Moved below it, this field would be computed from 0 and the half-time switch would happen at
    /// time 0. With BALL_DUR at 1.5 the value is 0.75.
    /// </summary>
    private static float HALF_BALL_DUR = (BALL_DUR * 0.5f);
    /// <summary>
    /// A throw counts only if the averaged swipe offset is longer than MIN_SWIPE_DIST and release
    /// comes within MAX_SWIPE_TIME of OnPtrDown, both measured by Util.getTime.
    /// </summary>
    private static float MIN_SWIPE_DIST = 50f;
    private static float MAX_SWIPE_TIME = 1f;
    private v2f[][] m_wind_scroll;
    private v2f[][] m_wind_scroll_target;
    private float m_swipe_start_time;
    private bool m_swiping;
    private v2f m_swipe_accum;
    private int m_swipe_count;
    private v2f m_swipe_start_pos;
    private v2f m_swipe_prev_pos;
    private float m_arrow_rot;
    private float m_arrow_time;
    public v3f m_arrow_pos;
    public float m_arrow_rot_cur;
    public float m_arrow_rot_last;
    private Anim m_land_anim = new Anim();
    /// <summary>
    /// Bounce offsets in unscaled units, relative to the landing point. The ball rises to 18 and
    /// comes back down. BOUNCE_ANIMATION_COUNT and POP_ANIMATION_COUNT must equal the lengths of
    /// their arrays.
    /// </summary>
    private v2i[] BOUNCE_ANIMATION = new v2i[] { 
        new v2i(0, 1), 
        new v2i(0, 10), 
        new v2i(0, 18), 
        new v2i(0, 10), 
        new v2i(0, 1) 
    };
    private int BOUNCE_ANIMATION_COUNT = 5;
    private int POP_ANIMATION_COUNT = 17;
    /// <summary>
    /// Rim-pop offsets, scaled by 4 times ballScale. The x values are negative, so the unmirrored
    /// pop drifts toward -x.
    /// </summary>
    private v2i[] POP_ANIMATION = new v2i[] { 
        new v2i(-2, 13), 
        new v2i(-3, 27), 
        new v2i(-4, 41), 
        new v2i(-6, 45), 
        new v2i(-7, 49), 
        new v2i(-8, 53), 
        new v2i(-12, 55), 
        new v2i(-16, 57), 
        new v2i(-17, 53), 
        new v2i(-19, 49), 
        new v2i(-21, 45), 
        new v2i(-23, 31), 
        new v2i(-25, 15), 
        new v2i(-26, -2), 
        new v2i(-27, -21), 
        new v2i(-28, -41), 
        new v2i(-28, -61),
    };
    /// <summary>
    /// Sentinel values: float.MaxValue means the arrow rotation is not forced, and a negative speed
    /// means setWind picks a random speed.
    /// </summary>
    private float CONST_ROT = float.MaxValue;
    private float CONST_SPEED = -1f;
    private bool m_bounce;
    private Level.State m_state;
    private float m_wait_time;
    /// <summary>
    /// Left and right basket edge x values, truncated to int by updateCollision.
    /// </summary>
    private int[] m_collision;
    /// <summary>
    /// Count of consecutive successful throws; a miss resets it to 0.
    /// </summary>
    private int m_score;
    private int m_best;
    private bool m_last_shot_best;
    public int PaperType; // For paper variants
    private Level.DestroyBehaviour m_destroy_behaviour; // For paper variants
    private bool m_waterSplash;
    private bool m_playInSound;
    private float m_defaultHeightOffset;
    public int L_ID = -1;// Level ID
    public bool m_magnet_active;// Magnet
    /// <summary>
    /// Set at the end of every flight to record that a shot happened and which wind it used.
    /// </summary>
    public bool  m_has_one_shot;// consecutive shot detection
    public int m_last_active_wind = -1;// consecutive shot detection
    public float m_last_wind_accel_rate;// consecutive shot detection

    /// <summary>
    /// Leaves m_info null, so create must be called before update, the pointer handlers, ballScale
    /// or UpdateDefaultBasket.
    /// </summary>
    public Level(int id)
    {
        this.L_ID = id;
        this.m_ball_time = -1.0f;
        this.m_swiping = false;
        this.m_swipe_start_time = 0.0f;
        this.m_swipe_start_pos = new v2f(0.0f, 0.0f);
        this.m_swipe_prev_pos = new v2f(0.0f, 0.0f);
        this.m_swipe_accum = new v2f(0.0f, 0.0f);
        this.m_swipe_count = 0;
        this.m_arrow_rot = 0.0f;
        this.m_arrow_rot_cur = 0.0f;
        this.m_arrow_rot_last = 0.0f;
        this.m_arrow_time = 0.0f;
        this.CONST_ROT = float.MaxValue;
        this.CONST_SPEED = -1f;
        this.m_active_wind = 0;
        this.m_wind_accel_rate = 1.0f;
        // Two rows of eight v2f objects each. Every slot gets its own instance, so SetWindSpeed
        // can change targets in place.
        this.m_wind_scroll = new v2f[2][];
        this.m_wind_scroll_target = new v2f[2][];
        for (int i = 0; i < 2; i++)
        {
            this.m_wind_scroll[i] = new v2f[8];
            this.m_wind_scroll_target[i] = new v2f[8];
            for (int j = 0; j < 8; j++)
            {
                this.m_wind_scroll[i][j] = new v2f(0.0f, 0.0f);
                this.m_wind_scroll_target[i][j] = new v2f(0.0f, 0.0f);
            }
        }
        this.m_state = Level.State.NONE;
        this.m_bounce = false;
        this.m_score = 0;
        this.m_best = 0;
        this.m_last_shot_best = false;
        this.m_has_one_shot = false;
    }

    /// <summary>
    /// Shrinks the ball with depth. z runs from 0.01 to 0.01 + distance, so with distance 9 the
    /// scale falls from about 1 to 1 - 9.01/12 ≈ 0.249.
    /// </summary>
    public float ballScale()
    {
        return 1.0f - this.m_ball_pos.z / (3.0f + this.m_info.basket.distance);
    }

    /// <summary>
    /// The scale at the basket's depth. For example, with distance 9 it is 1 - 9/12 = 0.25.
    /// </summary>
    public float ballMinScale()
    {
        return 1.0f - this.m_info.basket.distance / (3.0f + this.m_info.basket.distance);
    }

    /// <summary>
    /// Has four branches chosen by priority: flight while m_ball_time &gt;= 0, the landing
    /// animation while it runs, a single bounce, then settle, wait and start a new turn.
    /// </summary>
    public void update(float dt)
    {
        // OnPtrDown has already set m_ball_time to 0 in INPUT, so this return is what holds the
        // ball still until OnPtrUp switches to TOSS.
        if (m_state == Level.State.NONE || m_state == Level.State.INPUT)
            return;
        if (m_ball_time >= 0.0f)
        {
            float last_ball_time = this.m_ball_time;

            this.m_ball_time = dt + m_ball_time;
            this.m_ball_x_mod = 1.0f;
            // The arrow timer wraps in a 0 to 3 cycle.
            this.m_arrow_time = ((dt + this.m_arrow_time) % 3.0f);
            if (CONST_ROT != float.MaxValue)
                this.m_arrow_rot = CONST_ROT;
            float progress = this.m_ball_time / BALL_DUR;

            if (progress >= 1.0f)
            {
                progress = 1.0f;
                // Setting -1 ends the flight, which triggers the landing resolution below on this
                // same frame.
                this.m_ball_time = -1.0f;
            }
            v3f old_ball_pos = new v3f(this.m_ball_pos);
            // heightT runs from -1 to 1, so 1 - heightT² is 0 at both ends and 1 at mid-flight.
            float heightT = 2.0f * (progress - 0.5f);
            float sideOffset;
            float xModT = 2.0f * progress - 1.0f;
            // Gives 0.9 at mid-flight and 1.0 at both ends. The first half then overrides it to a
            // flat 0.9.
            this.m_ball_x_mod = 1.0f + -0.1f * (1.0f - xModT * xModT);

            float rimY = m_info.basket.pos.y + m_defaultHeightOffset - 0.0f;
            // A toss_height of 0 in the level info means DEFAULT_TOSS_HEIGHT (140) is used.
            float tossHeight = (this.m_info.toss_height != 0) ? this.m_info.toss_height : DEFAULT_TOSS_HEIGHT;

            // When mid and end share a sign, x moves linearly from 160 to 160 + mid + end.
            // Otherwise the first half curves out to mid and the second half eases on to mid +
            // end, meeting at progress 0.5. For example, with mid -120 and end 30, x offsets are
            // -90 at 0.25, -120 at 0.5, -112.5 at 0.75 and -90 at 1.
            sideOffset = progress * (m_ball_mid + m_ball_end);
            int sameSign = 0;
            if (((m_ball_mid > 0.0f) && (m_ball_end > 0.0f)) ||
                ((m_ball_mid < 0.0f) && (m_ball_end < 0.0f)))
            {
                sameSign = 1;
            }
            if (progress < 0.5f)
            {
                this.m_ball_x_mod = 0.9f;
                if (sameSign == 0)
                {
                    float curveT = 2.0f * progress - 1.0f;
                    sideOffset = (1.0f - curveT * curveT) * m_ball_mid;
                }
                this.m_ball_pos.x = 160f + sideOffset;
                this.m_ball_pos.z = 0.01f + progress * m_info.basket.distance;
                float arc = 1f - heightT * heightT;
                // Height rises from 32 on a parabola peaking at progress 0.5 with value rimY + tossHeight,
                // which matches the start of the second half, so the path has no jump.
                this.m_ball_pos.y = 32f + arc * (tossHeight + (rimY - 32f));
            }
            else
            {
                // Falls from rimY + tossHeight at mid-flight to exactly rimY at progress 1. With
                // rimY 200 and toss 140, it goes from 340 down to 200.
                this.m_ball_pos.y = rimY + tossHeight * (1f - heightT * heightT);
                if (sameSign == 0)
                {
                    float curveT = 2.0f* (progress - 0.5f);
                    sideOffset = m_ball_mid + m_ball_end - (1.0f - curveT * curveT) * m_ball_end;
                }
                this.m_ball_pos.x = 160f + sideOffset;
                this.m_ball_pos.z = 0.01f + progress * this.m_info.basket.distance;
            }
            // The displacement over the last frame, used below to extrapolate where a ball that
            // misses the rim reaches the floor.
            this.m_ball_dir = this.m_ball_pos.minus(old_ball_pos);

            // Published only on the frame that crosses 0.75 s. The final frame sets m_ball_time to
            // -1, so it cannot fire again there.
            if (last_ball_time < HALF_BALL_DUR && m_ball_time >= HALF_BALL_DUR)
            {
                Evt.getInstance().publish(Evt.HALF_DUR_PASSED, null);
            }

            this.updatePosByVlocity(dt);
            if (this.m_ball_time < 0.0f)
            {
                m_destroy_behaviour = Level.DestroyBehaviour.DO_NOTHING;
                m_waterSplash = false; // Don't show water splash if it doesn't go in the basket
                m_playInSound = false;
                bool destroy_on_collision = ThrowObjDefs.object_info[this.PaperType].destroy_on_collision;
                float scale = ballScale();
                // The ball's contact width is 86 scaled by depth, and it counts as hitting a rim
                // edge when it is within half that width of either edge.
                float basket_base_width = 86f;
                float base_width = scale * basket_base_width;

                // In the basket means inside or on the edge x values. A ball near an edge can be
                // both in the basket and hitting the rim.
                int inBasket = 1;
                if (m_ball_pos.x < m_collision[0] || m_ball_pos.x > m_collision[1]) {
                    inBasket = 0;
                }
                int hitRim = 0;
                if (collision(m_collision[0], (int)m_ball_pos.x, base_width) != -10000 ||
                collision(m_collision[1], (int)m_ball_pos.x, base_width) != -10000) {
                    hitRim = 1;
                }
                int rimSide = -1;
                if (hitRim != 0) {
                    rimSide = 1;
                }
                int aboveRim = 1;
                if (m_ball_pos.y < this.m_info.basket.pos.y + this.m_defaultHeightOffset) {
                    aboveRim = 0;
                }
                int rightSide = 0;
                if (m_ball_pos.x > m_info.basket.pos.x) {
                    rightSide = 1;
                }
                int popSize = 4;
                v3f[] frames = new v3f[POP_ANIMATION_COUNT];
                float popScale = popSize * scale;
                for (int n = 0; n < POP_ANIMATION_COUNT; n++) {
                    // The pop keeps the table's -x drift when there is no rim hit, or on a rim hit
                    // that is inside right of center or outside left of it. Every other rim hit is
                    // mirrored to +x.
                    if (hitRim == 0 || hitRim != 0 && (inBasket == 1 && rightSide == 1 || inBasket == 0 && rightSide == 0)) {
                        frames[n] = new v3f(popScale * POP_ANIMATION[n].x, popScale 
                            * POP_ANIMATION[n].y, 0.0f).plus(this.m_ball_pos);
                    } else {
                        frames[n] = new v3f(popScale * -POP_ANIMATION[n].x, popScale 
                            * POP_ANIMATION[n].y, 0.0f).plus(this.m_ball_pos);
                    }
                }
                // Replacing the first frame with the current position makes the animation start
                // where the flight ended, with no jump.
                if (hitRim == 0 || aboveRim == 0) {
                    frames[0] = this.m_ball_pos;
                }
                Anim landAnim = new Anim();

                if (hitRim == 0)// Didn't hit anything 
                {
                    float floorY = m_info.basket.pos.y - m_info.basket.base_offset;
                    // rimSide is -1 here, so this projects the last frame's motion down to the
                    // floor. For example, with dir (2, -5) and 50 above the floor: 2 × (50 / -5) ×
                    // -1 = +20 along x.
                    float drift = rimSide * (m_ball_dir.x * ((m_ball_pos.y - floorY) / m_ball_dir.y));
                    v3f landPos = new v3f(drift + m_ball_pos.x, floorY, m_ball_pos.z);
                    // A ball in the basket snaps to the basket center and extends the streak; a
                    // miss resets the streak.
                    if (inBasket == 1) {
                        landPos.x = m_info.basket.pos.x;
                        this.m_score = (this.m_score + 1);
                    } else {
                        m_score = 0;
                    }
                    frames[1] = landPos;
                    // Only frames 0 and 1 are used, giving a straight drop over 1/6 s.
                    landAnim = new Anim(frames, 2, 0.1666667f);
                    // A miss is removed when the bounce begins. A ball in the basket that sits
                    // beyond half of half_width from center, with drift pushing further out, loses
                    // the streak and is removed on first touch. For example, with half_width 40, a
                    // ball at center + 25 with m_ball_end ≥ 0 is removed.
                    if (destroy_on_collision)
                    {
                        if (m_score == 0) {
                            m_destroy_behaviour = Level.DestroyBehaviour.DESTROY_BEFORE_BOUNCE;
                        } else {
                            float centerOffset = m_ball_pos.x - m_info.basket.pos.x;
                            float edgeLimit = m_info.basket.half_width * 0.5f;
                            if (centerOffset < -edgeLimit && m_ball_end <= 0.0f || centerOffset > edgeLimit && m_ball_end >= 0.0f) {
                                m_score = 0;
                                m_destroy_behaviour = Level.DestroyBehaviour.DESTROY_ON_TOUCH;
                            } else {
                                m_destroy_behaviour = Level.DestroyBehaviour.DESTROY_BEFORE_BOUNCE;
                            }
                        }
                    }
                    m_waterSplash = true;
                    if (m_score != 0)
                        playSound(SoundConfig.SN_in);
                    // With m_simulate set, Anim eases between frames 0 and 1 with easeOutQuad
                    // instead of interpolating linearly.
                    landAnim.m_simulate = m_info.useItweenSimulate;
                } else {
                    frames[1] = new v3f(m_info.basket.pos);
                    frames[1].z = m_ball_pos.z;
                    frames[1].x = m_ball_pos.x;
                    frames[1] = m_ball_pos;
                    // Plays the full 17-frame pop over 0.7 s.
                    landAnim = new Anim(frames, POP_ANIMATION_COUNT, 0.7f);
                    if (inBasket == 1) {
                        m_score = m_score + 1;
                    } else {
                        m_score = 0;
                    }

                    // A rim hit by an object destroyed on collision always zeroes the streak, even
                    // inside the basket; other objects get a splash instead.
                    if (destroy_on_collision)
                    {
                        m_destroy_behaviour = Level.DestroyBehaviour.DESTROY_ON_TOUCH;
                        m_score = 0;
                    } else {
                        m_waterSplash = true;
                    }

                    playSound(SoundConfig.SN_rim);
                    // The "in" sound is held back until the landing animation finishes and played
                    // in the settle branch.
                    if (m_score != 0) {
                        m_playInSound = true;
                    }
                }
                // Only a ball outside the basket gets a bounce.
                this.m_bounce = false;
                if (inBasket == 0) {
                    this.m_bounce = true;
                }
                this.m_land_anim = landAnim;
                this.m_wait_time = 0.5f;
                this.m_has_one_shot = true;
                this.m_last_active_wind = m_active_wind;
                this.m_last_wind_accel_rate = m_wind_accel_rate;
                // The END_FLIGHT payload is false only when the object is removed on first touch.
                bool bounce = m_destroy_behaviour == Level.DestroyBehaviour.DESTROY_ON_TOUCH? false:true;
                Evt.getInstance().publish(Evt.END_FLIGHT, bounce);
            }
        }
        else if (!this.m_land_anim.isDone())
        {
            this.m_ball_pos = this.m_land_anim.get(dt);
            // The state is not LAND yet only on the first landing frame, so the removal event
            // fires once.
            if ((this.m_state != Level.State.LAND) && (this.m_destroy_behaviour == Level.DestroyBehaviour.DESTROY_ON_TOUCH))
            {
                Evt.getInstance().publish(Evt.DESTROY_ON_COLLISION, this.m_ball_pos);
                this.m_destroy_behaviour = Level.DestroyBehaviour.DO_NOTHING;
                Evt.getInstance().publish(Evt.PLAY_SOUND_EVENT, SoundConfig.SN_obj_hit);
            }
            this.m_state = Level.State.LAND;
        }
        else if (this.m_bounce)
        {
            this.m_bounce = false;
            this.m_land_anim = createBounceAnim(this.m_ball_pos, ballScale());
            if (m_waterSplash)
            {
                Evt.getInstance().publish(Evt.BOUNCE_WATER_SPLASH, this.m_ball_pos);
            }
            this.m_waterSplash = false;
            if (this.m_destroy_behaviour == Level.DestroyBehaviour.DESTROY_BEFORE_BOUNCE)
            {
                Evt.getInstance().publish(Evt.DESTROY_ON_COLLISION, this.m_ball_pos);
                this.m_destroy_behaviour = Level.DestroyBehaviour.DO_NOTHING;
                Evt.getInstance().publish(Evt.PLAY_SOUND_EVENT, SoundConfig.SN_obj_hit);
            }
            playSound(SoundConfig.SN_out);
            return;
        }
        else
        {
            if (this.m_destroy_behaviour != Level.DestroyBehaviour.DO_NOTHING)
            {
                Evt.getInstance().publish(Evt.DESTROY_ON_COLLISION, this.m_ball_pos);
                this.m_destroy_behaviour = Level.DestroyBehaviour.DO_NOTHING;
                Evt.getInstance().publish(Evt.PLAY_SOUND_EVENT, SoundConfig.SN_obj_hit);
            }

            // The wait time of 0.5 moves the state to WAIT below, so scoring events are published
            // once per throw.
            if (this.m_state == Level.State.LAND)
            {
                if (m_playInSound)
                {
                    playSound(SoundConfig.SN_in);
                }
                Evt.getInstance().publish(Evt.UPDATE_SCORE_EVENT, this.m_score);
                // A new best plays applause. Dropping to 0 right after a best plays the
                // disappointed sound once and clears the flag.
                if (m_score > m_best)
                {
                    this.m_best = this.m_score;
                    this.m_last_shot_best = true;
                    playSound(SoundConfig.SN_Applause);
                    Evt.getInstance().publish(Evt.UPDATE_BEST_SCORE_EVENT, this.m_best);
                } else if (m_score == 0 && m_last_shot_best) {
                    playSound(SoundConfig.SN_Aww);
                    this.m_last_shot_best = false;
                }
                Evt.getInstance().publish(Evt.RECORD_UPDATED, this.m_ball_pos);
            }
            if (this.m_wait_time > 0.0f)
            {
                this.m_state = Level.State.WAIT;
                this.m_wait_time = (this.m_wait_time - dt);
            }
            else
            {
                // Once the wait runs out, resets the ball to basket x at height 32, picks new wind
                // and hands control back to input.
                this.m_wait_time = 0.0f;
                this.m_ball_pos = new v3f(this.m_info.basket.pos.x, 32f, 0.0f);
                this.m_state = Level.State.INPUT;
                this.m_arrow_rot = 0.0f;
                this.m_arrow_time = 0.75f;
                setWind();
                Evt.getInstance().publish(Evt.START_NEW_TURN, this.m_score);
            }
        }
    }

    /// <summary>
    /// Must run before any other use. It takes the running and best scores from the caller and
    /// resets the basket scale to 1.
    /// </summary>
    public void create(LevelDefs.LevelInfo info, int score, int bestScore)
    {
        this.m_score = score;
        this.m_best = bestScore;
        this.m_defaultBasket = 1;
        this.m_ball_time = -1.0f;
        this.m_ball_x_mod = 1.0f;
        this.m_info = info;
        m_defaultHeightOffset = m_info.basket.height_offset * m_defaultBasket;
        this.m_arrow_time = 0.75f;
        this.m_arrow_rot = 0.0f;
        this.m_arrow_rot_cur = 0.0f;
        this.m_arrow_rot_last = 0.0f;
        this.m_ball_pos = new v3f(this.m_info.basket.pos.x, 32f, 0.0f);
        this.m_wait_time = 0.0f;
        updateCollision();
        // With rotation 0, the arrow sits 56 units above the start height at basket x.
        v2f arrowOffset = new v2f(0.0f, 56.0f).rotated(Util.radians(this.m_arrow_rot));
        this.m_arrow_pos = new v3f(arrowOffset.x + this.m_info.basket.pos.x, 32.0f + arrowOffset.y, 0.02f);
        setWind();
    }

    /// <summary>
    /// Edges are basket x ± half_width × m_defaultBasket. For example, x 160, half_width 40 and
    /// scale 1 give 120 and 200.
    /// </summary>
    private void updateCollision()
    {
        if (m_collision == null) {
            m_collision = new int[2];
        }
        m_collision[0] = (int)(m_info.basket.pos.x - m_info.basket.half_width * m_defaultBasket);
        m_collision[1] = (int)(m_info.basket.pos.x + m_info.basket.half_width * m_defaultBasket);
    }



    /// <summary>
    /// Rescales the rim height offset and the collision edges; m_info must already be set.
    /// </summary>
    public void UpdateDefaultBasket(float defaultBasket)
    {
        m_defaultBasket = defaultBasket;
        m_defaultHeightOffset = m_info.basket.height_offset * m_defaultBasket;
        updateCollision();
    }

    /// <summary>
    /// Ignored while a flight, landing or wait is in progress.
    /// </summary>
    public void OnPtrDown(v2f location)
    {
        if (m_state != State.NONE && m_state != State.INPUT)
        {
            return;
        }
        this.m_ball_time = 0.0f;
        this.m_swiping = true;
        this.m_swipe_start_time = Util.getTime();
        this.m_swipe_start_pos = location;
        this.m_swipe_prev_pos = location;
        this.m_swipe_accum = new v2f(0.0f, 0.0f);
        this.m_swipe_count = 0;
        this.m_state = Level.State.INPUT;
    }

    /// <summary>
    /// Each new position adds its offset from the swipe start, not from the previous point, so the
    /// average is the mean displacement from the start. Repeated positions are skipped.
    /// </summary>
    public void OnPtrMove(v2f location)
    {
        if (m_swiping && !location.equals(m_swipe_prev_pos)) 
        {
            this.m_swipe_prev_pos = location;
            v2f offset = location.minus(this.m_swipe_start_pos);
            this.m_swipe_accum = this.m_swipe_accum.plus(offset);
            this.m_swipe_count = (this.m_swipe_count + 1);
        }
    }

    public bool OnPtrUp(v2f location)
    {
        if (!m_swiping)
        {
            return false;
        }
        // The release point counts as one more sample unless it is the same object as the last one
        // recorded.
        if (!object.ReferenceEquals(location, this.m_swipe_prev_pos))
        {
            this.m_swipe_prev_pos = location;
            v2f offset = location.minus(this.m_swipe_start_pos);
            this.m_swipe_accum = this.m_swipe_accum.plus(offset);
            this.m_swipe_count = (this.m_swipe_count + 1);
        }
        v2f average;

        // With no samples, the average is zero and fails the distance check.
        if (0 < this.m_swipe_count)
            average = this.m_swipe_accum.dividedBy(this.m_swipe_count);
        else
            average = new v2f(0.0f, 0.0f);
        // A short or slow swipe returns false and leaves m_swiping set, in INPUT.
        if ((average.length() > MIN_SWIPE_DIST) &&
            (Util.getTime() - this.m_swipe_start_time) < MAX_SWIPE_TIME)
        {
            average.normalize();
            this.m_ball_time = 0.0f;
            this.m_arrow_rot = (-(90.0f + Util.degrees(v2f.getNegativeRotation(average))));

            // remember the previous arrow rotation
            this.m_arrow_rot_last = this.m_arrow_rot_cur;
            this.m_arrow_rot_cur = this.m_arrow_rot;

            int side = -1;
            if (average.x >= 0.0f)
                side = 1;
            // The average is normalized, so mid lies between -240 and 240. A direction of (0.6,
            // 0.8) gives 144.
            this.m_ball_mid = (average.x * BALL_CURVE);
            float wind_effectiveness = ThrowObjDefs.object_info[this.PaperType].wind_effectiveness;
            // Drift is 200 × rate × effectiveness / 6. For example, rate 3 and effectiveness 1
            // give 100, positive when wind is 0.
            float windDrift = WIND_POWER * (this.m_wind_accel_rate * wind_effectiveness) / MAX_WIND;
            int windSign = -1;
            if (this.m_active_wind == 0)
                windSign = 1;
            this.m_ball_end = windDrift * windSign;

            // magnet effect
            if (this.m_magnet_active)
            {
                // Picks end so the final x is basket.x + (half_width - 50 × ballMinScale) × -side,
                // inside the basket on the side opposite the swipe. With half_width 40 and min
                // scale 0.25, a rightward swipe lands at basket.x - 27.5. The magnet is used up by
                // one throw.
                m_ball_end = (m_info.basket.pos.x - BALL_START_POS.x + (m_info.basket.half_width 
                    - ballMinScale() * 50f) * -side - m_ball_mid);
                this.m_magnet_active = false;
            }



            initVelocity(BALL_START_POS, m_ball_mid, m_ball_end, m_defaultHeightOffset);

            this.m_swiping = false;
            this.m_state = Level.State.TOSS;
            return true;
        }
        return false;
    }

    private void setWind()
    {
        // The random draw is passed through (1 + n) % 2 to give the direction; speed is uniform
        // from 0 to MAX_WIND unless CONST_SPEED is non-negative.
        int active_wind_new = MyRandom.randomi(0, 1);
        active_wind_new = (1 + active_wind_new) % 2;
        float wind_speed_new = MyRandom.randomf(0.0f, MAX_WIND);
        if (this.CONST_SPEED >= 0.0f)
        {
            wind_speed_new = this.CONST_SPEED;
        }
        setWind(wind_speed_new, active_wind_new);
    }

    public void setWind(float speed, int dir)
    {
        m_active_wind = dir;
        SetWindSpeed(speed);
    }

    /// <summary>
    /// Each scroll target's x is the level's scroll x times speed / 6, negated for wind 0, and y is
    /// copied. For example, speed 3 halves x. Null wind entries are skipped.
    /// </summary>
    public void SetWindSpeed(float speed)
    {
        this.m_wind_accel_rate = speed;
        float speedFraction = this.m_wind_accel_rate / MAX_WIND;
        for(int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                LevelDefs.WindAnim windAnim = this.m_info.wind[i][j];
                if (windAnim != null)
                {
                    v2f target = this.m_wind_scroll_target[i][j];
                    target.x = (speedFraction * windAnim.scroll.x);
                    target.y = windAnim.scroll.y;
                    if (this.m_active_wind == 0)
                        target.x = -target.x;
                }
            }
        }
    }

    /// <summary>
    /// Builds the bounce frames from the table, scaled by depth and offset from pos, keeping pos.z.
    /// </summary>
    private Anim createBounceAnim(v3f pos, float scale)
    {
        v3f[] frames = new v3f[this.BOUNCE_ANIMATION_COUNT];
        for (int i = 0; i < this.BOUNCE_ANIMATION_COUNT; i++)
        {
            frames[i] = new v3f(scale * this.BOUNCE_ANIMATION[i].x + pos.x, scale * this.BOUNCE_ANIMATION[i].y + pos.y, pos.z);
        }
        return new Anim(frames, this.BOUNCE_ANIMATION_COUNT, 0.125f);
    }

    public bool isWaitingInput()
    {
        if ((this.m_state != State.INPUT) && (this.m_state != State.NONE))
        {
            return false;
        }
        return true;
    }

    public bool isOnLand()
    {
        if (this.m_state == State.LAND)
        {
            return true;
        }

        return false;
    }

    public bool isTossing()
    {
        if (this.m_state == Level.State.TOSS)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Signed to match the drift sign used for m_ball_end in OnPtrUp.
    /// </summary>
    public float getWindSpeed()
    {
        int sign = -1;
        if (m_active_wind == 0)
        {
            sign = 1;
        }
        return sign * m_wind_accel_rate;
    }

    /// <summary>
    /// Returns the signed offset when it is strictly under width/2, otherwise the sentinel -10000.
    /// For example, edge 120, x 130 and width 43 return 10.
    /// </summary>
    private int collision(int edge, int x, float width)
    {
        int offset = x - edge;
        if (Math.Abs(offset) < width / 2.0f)
        {
            return offset;
        }
        return -10000;
    }

    /// <summary>
    /// Only object type 0 plays these sounds; events published directly to PLAY_SOUND_EVENT are not
    /// filtered here.
    /// </summary>
    private void playSound(string soundName)
    {
        if (this.PaperType == 0)
        {
            Evt.getInstance().publish(Evt.PLAY_SOUND_EVENT, soundName);
        }
    }
    /// <summary>
    /// basket_direction is 1, so its multiplications change nothing. Each factor 6.1 / (3 × 0.75²)
    /// ≈ 3.615, so with dy 308 the upward pull is about 1113 and the initial y speed about 835.
    /// </summary>
    private void initVelocity(v3f start_pos, float mid_x, float end_x, float height_offset)
    {
        int basket_direction =  1;
        mid_x = mid_x * basket_direction;
        end_x = end_x * basket_direction;

        float fall_time = BALL_DUR / 2.0f; // 0.75f
        v3f basket_pos = m_info.basket.pos.plus(new v3f(0, 0, 0.05f));
        float toss_height = (basket_pos.y + height_offset) + DEFAULT_TOSS_HEIGHT * basket_direction;// dy
        float dy = toss_height - start_pos.y;
        // find g based on toss height and half of ball duration
        bool one_direction = (mid_x * end_x) > 0;
        float u = 6.1f * (dy) / (3 * Mathf.Pow(BALL_DUR * 0.5f, 2));
        m_g_up = new v2f(0, -u);
        if (!one_direction) {
            m_g_up.x = -6.1f * mid_x / (3 * Mathf.Pow(BALL_DUR * 0.5f, 2));
        }
        // Since acceleration is not constant, 
        // we cannot use velocity = distance/t. 
        // Instead, calculate G that gives the result at fixed t.
        // This G value changes the overall shape of the curve
        u = 6.1f * DEFAULT_TOSS_HEIGHT * basket_direction / (3 * Mathf.Pow(BALL_DUR * 0.5f, 2));
        m_g_down = new v2f(0, -u);
        if (!one_direction) {
            m_g_down.x = 6.1f * end_x / (3 * Mathf.Pow(BALL_DUR * 0.5f, 2));
        }

        v3f velocity = new v3f(0, 0, 0);
        // calculate speed

        if (!one_direction)
        {
            velocity.x = -m_g_up.x * fall_time;
        }
        else
        {
            velocity.x = (mid_x + end_x) / BALL_DUR;
        }
        velocity.y = -m_g_up.y * fall_time;
        // Covers the basket depth in exactly BALL_DUR.
        velocity.z = m_info.basket.distance / BALL_DUR;

        this.m_velocity = velocity;
        this.m_location = start_pos;
    }

    /// <summary>
    /// Semi-implicit Euler: velocity is updated first and then moved, with the upward acceleration
    /// before HALF_BALL_DUR and the downward one after.
    /// </summary>
    private v3f updatePosByVlocity(float dt)
    {
        if(this.m_ball_time < HALF_BALL_DUR)
        {
            this.m_velocity = this.m_velocity.plus(this.m_g_up.times(dt));
        }
        else
        {
            this.m_velocity = this.m_velocity.plus(this.m_g_down.times(dt));
        }

        this.m_location = m_location.plus(
            new v3f(m_velocity.x * dt, m_velocity.y * dt, m_velocity.z * dt));
        return this.m_location;
    }
}
