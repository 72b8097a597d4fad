/*
 * Resolves one use of skill id at level lv by the unit in slot chin, out of nine battle slots
 * where 0-2 are the party and 3-8 are enemies. Targets travel as a 9-bit mask that searchenemy
 * builds and that status and irregularskill hooks then narrow or replace. Each selected slot then
 * takes damage or healing, a hit and critical roll, clamps, reflection and trophy checks, and then
 * a status entry in barr. Cooldowns go into subject.tick per skill slot. The damage, damagecl and
 * skilladdforce fields carry values between the steps of one call.
 */
using UnityEngine;

public partial class SkillMgr
{
    /// <summary>
    /// HP change for the target being handled: negative values remove HP and positive values
    /// restore it. It is a field, so it holds the last target's value between loop passes and
    /// between calls.
    /// </summary>
    private long damage;
    /// <summary>
    /// Critical form of a damaging hit, computed alongside damage with softened defence and reduced
    /// resistance. It is read only when a critical lands on a negative damage value.
    /// </summary>
    private long damagecl;

    /// <summary>
    /// Multiplier on every damage and heal formula. It is set back to 1 once the target loop
    /// finishes, so any other value lasts for a single skill use.
    /// </summary>
    private int skilladdforce = 1;

    public SkillMgr()
    {
    }

    /// <summary>
    /// Bit 256&gt;&gt;i marks slot i, so slot 0 is bit 256 and slot 8 is bit 1. The constant 448
    /// therefore covers slots 0-2 and 63 covers slots 3-8. sklindex selects the skill slot whose
    /// tick is set and also feeds the bool that every irregularskill call receives.
    /// </summary>
    public void skills(int id,int lv,int chin,Pstatus[] pstat,BuffArray barr,GameMgr maintl,int sklindex)
    {
        ushort targetted = searchenemy(chin, skilldata[id, lv, 0], pstat, barr, skilldata[id, lv, 1]);
        // With status 36 on the actor and skillmeta[id,2] at 1, a 90% roll picks targets again
        // through confconv. The status 37 check runs next with no roll and replaces the mask
        // again, so it wins when both statuses apply.
        if(functions.isbad(pstat,chin,36,barr)&&UnityEngine.Random.Range(0f,100f)<90f&&SkillMgr.skillmeta[id,2]==1)
        {
            targetted = searchenemy(chin, confconv(skilldata[id, lv, 0]), pstat, barr, skilldata[id, lv, 1]);
        }
        if(functions.isbad(pstat,chin,37,barr)&&SkillMgr.skillmeta[id,2]==1)
        {
            targetted = searchenemy(chin, revconv(skilldata[id, lv, 0]), pstat, barr, skilldata[id, lv, 1]);
        }
        // Hook 9 retargets to the opposing side. Bits on the actor's own side are cleared, and
        // every living opposing slot with a nonzero id is added. Opposing bits that were already
        // set stay set.
        if(irregularskill(9,targetted,chin,id,pstat,barr,maintl,sklindex!=0))
        {
            for(int i=0;i<9;i++)
            {
                if(chin<3&&i<3||chin>=3&&i>=3)
                {
                    targetted=(ushort)(targetted&~(256>>i));
                }
                if((targetted>>(8-i))%2==0&&pstat[i].hp>0&&pstat[i].id!=0)
                {
                    if(chin<3&&i>=3||chin>=3&&i<3)
                    {
                        targetted=(ushort)(targetted|(256>>i));
                    }
                }
            }
        }
        // Hook 21 draws the attack to the first living opposing unit with id 41. That unit's whole
        // side is cleared first. For example, with i=4, masking with 448 clears slots 3-8. The
        // unit's own bit is restored unless it has status 39, in which case no opposing target
        // remains.
        if(irregularskill(21,targetted,chin,id,pstat,barr,maintl,sklindex!=0))
        {
            for(int i=0;i<9;i++)
            {
                if(pstat[i].hp>0 && pstat[i].id==41)
                {
                    if(chin<3&&i>=3||chin>=3&&i<3)
                    {
                        if(i<3)
                        {
                            targetted = (ushort)(targetted&63);
                        }
                        else
                        {
                           targetted = (ushort)(targetted&448);
                        }
                        if(!functions.isbad(pstat,i,39,barr))
                        {
                          targetted =(ushort)(targetted | (256>>i));
                        }
                      break;
                    }
                }
            }

        }
        // Hook 16 collapses the mask onto one opposing unit. That unit must be alive, free of
        // status 39, and either locked on or holding the listed skill level. The switch happens
        // only if an opposing slot was already targeted. The first loop can match only for enemy
        // actors and the second only for party actors.
        if(irregularskill(16,targetted,chin,id,pstat,barr,maintl,sklindex!=0))
        {
            for(int i=0;i<3;i++)
            {
                if(pstat[i].hp>0 && !functions.isbad(pstat,i,39,barr))
                {
                    if(pstat[i].id==53&&pstat[i].slv[3]>0||pstat[i].id==46&&pstat[i].slv[1]>0||pstat[i].islockon)
                    {
                        if(chin<3&&i>=3&&(targetted&63)>0||chin>=3&&i<3&&(targetted&448)>0)
                        {
                            targetted=(ushort)(256>>i);
                            break;
                        }
                    }
                }
            }
            for(int i=3;i<9;i++)
            {
                if(pstat[i].hp>0 && !functions.isbad(pstat,i,39,barr))
                {
                    if(pstat[i].id==53&&pstat[i].slv[3]>0||pstat[i].id==46&&pstat[i].slv[1]>0||pstat[i].islockon)
                    {
                        if(chin<3&&i>=3&&(targetted&63)>0||chin>=3&&i<3&&(targetted&448)>0)
                        {
                            targetted=(ushort)(256>>i);
                            break;
                        }
                    }
                }
            }
        }
        Pstatus subject = pstat[chin];
        Pstatus target;
        int selfdamage=0;
        // An empty mask ends the use with no cooldown set. Ids 233, 234 and 235 are the exception
        // and carry on without targets.
        if(targetted==0 && id!=233 && id!=234 && id!=235)
        {
         return;
      }
        // Target type 13 applies no damage and no status here. Beyond hook 3, it only starts the
        // cooldown.
        if(SkillMgr.skilldata[id,lv,0]==13)
        {
            if(targetted!=0)
            {
                if(canuseirregular(id))
                {
                    irregularskill(3,targetted,chin,id,pstat,barr,maintl,sklindex!=0);
                }
                // Slot 0 waits for the actor's spd, and every other slot waits for
                // skilldata[id,lv,3]. The same rule repeats for each cooldown set below.
                if(sklindex==0)
                {
                    subject.tick[sklindex]=subject.spd;
                }
                else
                {
                    subject.tick[sklindex]=SkillMgr.skilldata[id,lv,3];
                }
            }
        }
        else
        {
            // Use conditions come from skillmeta[id,3]. When it is 0, the unit with id
            // skilldata[id,lv,4] must be present. When it is 1, HP percent is compared to
            // skilldata[id,lv,4]: at or above it when skillmeta[id,4] is 1, at or below it
            // otherwise, as the skill texts read it. For example, a threshold of 30 with 40/100 HP
            // blocks the second form.
            if(SkillMgr.skillmeta[id,3]==0&&!findid(SkillMgr.skilldata[id,lv,4],chin,pstat))
            {
                return;
            }
            if(SkillMgr.skillmeta[id,3]==1&&SkillMgr.skillmeta[id,4]==1&&SkillMgr.skilldata[id,lv,4]>100f*subject.hp/subject.mhp)
            {
                return;
            }
            if(SkillMgr.skillmeta[id,3]==1&&SkillMgr.skillmeta[id,4]==0&&SkillMgr.skilldata[id,lv,4]<100f*subject.hp/subject.mhp)
            {
                return;
            }
            // A waiting skill returns before any cooldown is set, so it can be tried again on a
            // later call.
            if(isskillwait(targetted,chin,id,pstat,barr,maintl,sklindex))
            {
                return;
            }
            // Nothing after this runs unless islive passes and hook 10 does not claim the use.
            if(islive(pstat,chin,sklindex,barr)&&!irregularskill(10,targetted,chin,id,pstat,barr,maintl,sklindex!=0))
            {
                // The attack animation and sound play only when skillmeta[id,2] is 1, and never
                // for id 125. Party actors animate through partyArr[chin] and enemies through
                // enemyArr[chin-3].
                if(id!=125)
                {
                    if(SkillMgr.skillmeta[id,2]==1)
                    {
                        if(chin<3)
                        {
                            maintl.partyArr[chin].GetComponent<Party>().Attack();
                        }

                        else
                        {
                            maintl.enemyArr[chin-3].GetComponent<Enemy>().Attack();
                        }
                        maintl.playse(maintl.EffectID[subject.id,sklindex],maintl);
                    }
                }

                for( int i=0;i<9;i++)
                {
                    if((targetted&(256>>i))>0)
                    {
                        // When hook 4 claims a target, it replaces the whole normal effect on that
                        // target. Only the cooldown is set, and the HP clamp below is skipped.
                        if(canuseirregular(id)&&irregularskill(4,i,chin,id,pstat,barr,maintl,sklindex!=0))
                        {
                            if(sklindex==0)
                            {
                                subject.tick[sklindex]=subject.spd;
                            }
                            else
                            {
                                subject. tick[sklindex]=SkillMgr.skilldata[id,lv,3];
                            }
                        }
                        else
                        {
                            target=pstat[i];
                            // Because && binds tighter than ||, this reads as: kind 1, or kind
                            // 30-39 with nonzero power, or id 40 or 127. Other kinds skip straight
                            // to the status handling.
                            if(SkillMgr.skillmeta[id,0]==1||SkillMgr.skillmeta[id,0]>=30
                            &&SkillMgr.skillmeta[id,0]<=39&&SkillMgr.skilldata[id,lv,1]!=0
                            ||(id==40||id==127))
                            {
                                // Status 38 on the target flips the sign of the power, so a damage
                                // skill heals it and a heal skill hurts it.
                                int sign=functions.isbad(pstat,i,38,barr)?-1:1;
                                // A negative signed power takes the damage path. For example,
                                // power -150 with sign 1 gives -150.
                                if(SkillMgr.skilldata[id,lv,1]*sign<0)
                                {
                                    // The level gap is clamped to between -50 and 450. It eases
                                    // defence and resistance only in the critical formula.
                                    float lvdiff=subject.lv-target.lv>-50?(subject.lv-target.lv>450?450:subject.lv-target.lv):-50;
                                    float clreduce=target.red-15f-lvdiff/5f;
                                    clreduce=clreduce<0f?0f:clreduce;
                                    // The result takes the sign of power times sign. As an
                                    // example, take lv 30, str 100, def 100, red 10, power -150
                                    // and a roll of 1.0. That gives 15*290/226 = 19.25, then *-1.5
                                    // = -28.9, then *0.9 = -26.0, which truncates to -25.
                                    damage=(int)((subject.lv/3f+5f)*(1.9f*subject.str+100f)/(1.06f*target.def+120f)*Random.Range(0.75f,1.15f)*SkillMgr.skilldata[id,lv,1]/100f*((100f-target.red)/100f))*sign*skilladdforce;
                                    // With the same numbers and a level gap of 0, clreduce floors
                                    // at 0 and defence counts as 75. That gives 4350/195 = 22.3,
                                    // then *-1.5 = -33.5, which truncates to -33.
                                    damagecl=(int)((subject.lv/3f+5f)*(1.9f*subject.str+100f)/((0.75f-lvdiff/1000f)*target.def+120f)*Random.Range(0.75f,1.15f)*SkillMgr.skilldata[id,lv,1]/100f*((100f-clreduce)/100f))*sign*skilladdforce;
                                }
                                else if(subject.diff==5)
                                {
                                    // The heal paths ignore the target's stats, and diff values
                                    // 5-7 shrink the roll whichever side acts. For example, lv 25
                                    // and str 20 give 25*1 = 25. With power 100 and a roll of 1.0,
                                    // the heal is 25.
                                    damage=(int)((15f+subject.lv/2.5f)*((subject.str+130f)/150f)*Random.Range(0.2f,0.3f)*SkillMgr.skilldata[id,lv,1]/100f)*sign*skilladdforce;
                                }
                                else if(subject.diff==6)
                                {
                                    damage=(int)((15f+subject.lv/2.5f)*((subject.str+130f)/150f)*Random.Range(0.1f,0.15f)*SkillMgr.skilldata[id,lv,1]/100f)*sign*skilladdforce;
                                }
                                else if(subject.diff==7)
                                {
                                    damage=(int)((15f+subject.lv/2.5f)*((subject.str+130f)/150f)*Random.Range(0.05f,0.075f)*SkillMgr.skilldata[id,lv,1]/100f)*sign*skilladdforce;
                                }
                                else if(chin<3)
                                {
                                    // At other diff values, party actors roll 0.8-1.2 while enemy
                                    // actors roll 0.4-0.6.
                                    damage=(int)((15f+subject.lv/2.5f)*((subject.str+130f)/150f)*Random.Range(0.8f,1.2f)*SkillMgr.skilldata[id,lv,1]/100f)*sign*skilladdforce;
                                }
                                else
                                {
                                    damage=(int)((15f+subject.lv/2.5f)*((subject.str+130f)/150f)*Random.Range(0.4f,0.6f)*SkillMgr.skilldata[id,lv,1]/100f)*sign*skilladdforce;
                                }
                                // Damage is floored at -50*(lv+1)*str. For example, lv 9 and str
                                // 10 allow at most -5000. A further fixed floor follows.
                                long maxhit=(long)(subject.lv+1)*(long)subject.str*-50L;
                                if(damage<maxhit)
                                {
                                    damage=maxhit;
                                }
                                if(damage<-99999999L)
                                {
                                    damage=-99999999L;
                                }
                                // Healing is capped at (lv+1)*str/2, which is 50 for lv 9 and str
                                // 10, and then at 999999. With str 0, both bounds are 0 and any
                                // result becomes 0.
                                long maxheal=(long)(subject.lv+1)*(long)subject.str/2L;
                                if(damage>maxheal)
                                {
                                    damage=maxheal;
                                }
                                if(damage>999999L)
                                {
                                    damage=999999L;
                                }
                                // The hit chance is hit-avd, with a floor of 5%. For example, hit
                                // 80 against avd 90 still hits 5% of the time. Heals, status 30 on
                                // the target, and hook 5 land without the roll.
                                if((subject.hit-target.avd<5?5:subject.hit-target.avd)>Random.Range(0f,100f)||damage>0L||functions.isbad(pstat,i,30,barr)||irregularskill(5,i,chin,id,pstat,barr,maintl,sklindex!=0))
                                {
                                    // On damage the target's cld offsets clp, while heals use clp
                                    // alone. Status 30 on the target forces a critical even when
                                    // the bonus comes out at 0.
                                    bool critical=subject.cl>Random.Range(0f,100f)&&subject.clp-(damage>0L?0:target.cld)>0||functions.isbad(pstat,i,30,barr);
                                    if(critical)
                                    {
                                        int critbonus=subject.clp-(damage>0L?0:target.cld);
                                        critbonus=critbonus<0?0:critbonus;
                                        if(damage<0L)
                                        {
                                            // The critical path swaps in damagecl, which was not
                                            // passed through the clamps above. For example,
                                            // damagecl -33 with clp 50 and cld 20 gives a bonus of
                                            // 30, so -33*1.3 = -42.9, which truncates to -42.
                                            damage=damagecl;
                                        }
                                        damage=(int)(damage*(1f+0.01f*critbonus));
                                    }
                                    if(irregularskill(12,i,chin,id,pstat,barr,maintl,sklindex!=0)&&damage<0L)
                                    {
                                        damage=-1L;
                                    }
                                    // Hook 13 caps a hit at a share of the target's mhp taken from
                                    // skill 219 at the target's slv[3] level. For example, mhp
                                    // 1000 with a value of 20 turns -500 into -200. slv[3] must be
                                    // at least 1 to index the table.
                                    if(irregularskill(13,i,chin,id,pstat,barr,maintl,sklindex!=0)&&damage<0L&&(int)(-1f*target.mhp*SkillMgr.skilldata[219,target.slv[3]-1,1]/100f)>damage)
                                    {
                                        damage=(int)(-1f*target.mhp*SkillMgr.skilldata[219,target.slv[3]-1,1]/100f);
                                    }
                                    // Hook 20 leaves the target at 1 HP instead of 0. For example,
                                    // hp 50 against -80 becomes -49.
                                    if(irregularskill(20,i,chin,id,pstat,barr,maintl,sklindex!=0)&&-damage>=target.hp)
                                    {
                                        damage=-target.hp+1;
                                    }
                                    // Hook 15 acts on heals from skills with skillmeta[id,2] at 1.
                                    // Each opposing unit with id 15 and slv[4] above 0 gains the
                                    // full heal, and the target loses half of it once per such
                                    // unit.
                                    if(irregularskill(15,i,chin,id,pstat,barr,maintl,sklindex!=0)&&damage>0L&&SkillMgr.skillmeta[id,2]==1)
                                    {
                                        for(int k=0;k<9;k++)
                                        {
                                            if(pstat[k].id==15&&pstat[k].slv[4]>0)
                                            {
                                                if(chin<3&&k>=3||chin>=3&&k<3)
                                                {
                                                    pstat[k].hp+=(int)damage;
                                                    maintl.putdt(pstat[k]._x,pstat[k]._y,subject.isufo?Random.Range(36,40):maintl.EffectID[subject.id,sklindex],(int)damage,critical,k);
                                                    target.hp-=(int)damage/2;
                                                    maintl.putdt(target._x,target._y,subject.isufo?Random.Range(36,40):20,-((int)damage/2),critical,k);
                                                }
                                            }
                                        }
                                    }
                                    else if(irregularskill(24,i,chin,id,pstat,barr,maintl,sklindex!=0))
                                    {
                                        // Hook 24 hands half of the value to the first qualifying
                                        // id 18 unit on the target's side, and the target's HP is
                                        // unchanged. If no unit qualifies, nothing is applied.
                                        for(int k=0;k<9;k++)
                                        {
                                            if(pstat[k].hp>0&&pstat[k].id==18&&pstat[k].slv[4]>0&&islive(pstat,k,3,barr))
                                            {
                                                if(i>=3&&k>=3||i<3&&k<3)
                                                {
                                                    pstat[k].hp+=(int)damage/2;
                                                    maintl.putdt(pstat[k]._x,pstat[k]._y,subject.isufo?Random.Range(36,40):maintl.EffectID[subject.id,sklindex],(int)damage,critical,k);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        target.hp+=(int)damage;
                                        // Effect 15 plays at the actor with a zero value, and the
                                        // number shows as text over the target instead.
                                        if(maintl.EffectID[subject.id,sklindex]==15)
                                        {
                                            maintl.putdt(subject._x,subject._y,subject.isufo?0:maintl.EffectID[subject.id,sklindex],0,true,target.chin);
                                            maintl.putdtt(target._x,target._y,string.Empty+(int)damage,critical?maintl.TextPrefab3:maintl.TextPrefab);
                                        }
                                        else
                                        {
                                            maintl.putdt(target._x,target._y,subject.isufo?Random.Range(36,40):maintl.EffectID[subject.id,sklindex],(int)damage,critical,target.chin);
                                        }
                                    }
                                    if(critical)
                                    {
                                        maintl.nowterms[7]++;
                                    }
                                    // The target's mir minus the actor's bld gives the share
                                    // returned, in integer steps. For example, -200 with mir 30
                                    // and bld 10 returns -40. Heals return a positive share.
                                    int reflect=(int)damage*(target.mir-subject.bld)/100;
                                    // Against a lower-level target, returned damage shrinks by 2%
                                    // per level of gap, up to 100%. For example, a gap of 10 turns
                                    // -40 into -32.
                                    if(target.lv<subject.lv&&reflect<0)
                                    {
                                        int lvcut=(subject.lv-target.lv)*2;
                                        lvcut=lvcut>100?100:lvcut;
                                        reflect=reflect*(100-lvcut)/100;
                                    }
                                    selfdamage+=reflect;
                                    // Hook 1 runs only after a landed effect, and only for skills
                                    // that canuseirregular allows.
                                    if(canuseirregular(id))
                                    {
                                        irregularskill(1,i,chin,id,pstat,barr,maintl,sklindex!=0);
                                    }
                                }
                                else
                                {
                                    // On a miss, damage is set to 0, so the trophy and total
                                    // checks below do nothing for this target.
                                    irregularskill(14,i,chin,id,pstat,barr,maintl,sklindex!=0);
                                    damage=0L;
                                    maintl.putdt(target._x,target._y,subject.isufo?Random.Range(36,40):maintl.EffectID[subject.id,sklindex],0,false,target.chin);
                                    maintl.nowterms[6]++;
                                }
                                // The cooldown is set again for each target. Skill slot 3 of a
                                // unit with id 15 gets 99999. The assignment at the status step
                                // below can overwrite it.
                                if(sklindex==0)
                                {
                                    subject.tick[sklindex]=subject.spd;
                                }
                                else if(subject.id!=15||sklindex!=3)
                                {
                                    subject.tick[sklindex]=SkillMgr.skilldata[id,lv,3];
                                }
                                else
                                {
                                    subject.tick[sklindex]=99999f;
                                }
                                // Only party actors earn these trophies. The thresholds add up, so
                                // -150000 opens both 40 and 41. The repeating-7 values must match
                                // exactly.
                                if(chin<3)
                                {
                                    if(damage<=-10000L)
                                    {
                                        maintl.opentrophy(40);
                                    }
                                    if(damage<=-100000L)
                                    {
                                        maintl.opentrophy(41);
                                    }
                                    if(damage<=-1000000L)
                                    {
                                        maintl.opentrophy(42);
                                    }
                                    if(damage<=-10000000L)
                                    {
                                        maintl.opentrophy(43);
                                    }
                                    if(damage==-777L)
                                    {
                                        maintl.opentrophy(44);
                                    }
                                    if(damage==-7777L)
                                    {
                                        maintl.opentrophy(45);
                                    }
                                    if(damage==-77777L)
                                    {
                                        maintl.opentrophy(46);
                                    }
                                    if(damage==-777777L)
                                    {
                                        maintl.opentrophy(47);
                                    }
                                    if(damage==-7777777L)
                                    {
                                        maintl.opentrophy(48);
                                    }
                                    if(damage==-77777777L)
                                    {
                                        maintl.opentrophy(49);
                                    }
                                }
                                // At diff above 4, only positive values are added up, with party
                                // actors in sumdamage[0] and enemies in sumdamage[1].
                                if(subject.diff>4&&damage>0L)
                                {
                                    if(chin<3)
                                    {
                                        maintl.sumdamage[0]+=damage;
                                    }
                                    else
                                    {
                                        maintl.sumdamage[1]+=damage;
                                    }
                                }

                            }
                            // For status kinds 30-37, the target resists with a chance based on
                            // 20+(spc-reg)/8. For example, spc 100 and reg 20 give 30, so a roll
                            // above 30 drops the target. Short-circuiting means hook 7 runs only
                            // after such a roll, and only its true result removes the target's
                            // bit.
                            if(SkillMgr.skillmeta[id,0]>=30&&SkillMgr.skillmeta[id,0]<38)
                            {
                                if(20f+((float)subject.spc-(float)target.reg)/8f<UnityEngine.Random.Range(0f,100f)&&irregularskill(7,targetted,chin,id,pstat,barr,maintl,sklindex!=0))
                                {
                                  targetted=(ushort)(targetted&~(256>>i));
                                }
                                // With skillmeta[id,4] at 1, these kinds start the cooldown per
                                // target, even when the damage step was skipped.
                                if(SkillMgr.skillmeta[id,4]==1)
                                {
                                    if(sklindex==0)
                                    {
                                        subject.tick[sklindex]=subject.spd;
                                    }
                                    else
                                    {
                                        subject.tick[sklindex]=SkillMgr.skilldata[id,lv,3];
                                    }
                                }
                            }
                              // This clamp also runs when the damage block was skipped, so a
                              // target is never left above mhp.
                              if(target.mhp<target.hp)
                            {
                                target.hp=target.mhp;
                            }
                        }
                    }
                }
                // The early returns above skip this reset, so a changed multiplier then carries
                // over to the next use.
                skilladdforce=1;
                if(selfdamage!=0)
                {
                    // Returned damage can take at most about half of the actor's HP. For example,
                    // hp 100 with -70 becomes -49, which leaves 51.
                    if(selfdamage<0&&subject.hp/2<-selfdamage)
                    {
                      selfdamage = -(subject.hp / 2) + 1;
                    }
                    subject.hp+=selfdamage;
                    maintl.putdtt(subject._x,subject._y,string.Empty+selfdamage,selfdamage>0?maintl.TextPrefab2:maintl.TextPrefab);
                }
                // Hook 2 sees the final mask, with any bits that resisted in the loop already
                // removed.
                if(targetted!=0&&canuseirregular(id))
                {
                  irregularskill(2,targetted,chin,id,pstat,barr,maintl,sklindex!=0);
                }
                // For kinds 2-39, an entry goes into barr for the remaining targets, holding the
                // slot, the actor, skilldata[id,lv,2], the kind, the power, the meta flags and
                // skilldata[id,lv,4]. If every target resisted, nothing is recorded.
                if(SkillMgr.skillmeta[id,0]>1&&SkillMgr.skillmeta[id,0]<=39&&targetted!=0)
                {
                    // An actor with id 39 records the entry only with slv[2] above 0 and a true
                    // result from that isbad call.
                    if(subject.id!=39||(subject.id==39&&subject.slv[2]>0&&functions.isbad(pstat,chin,barr,false)))
                    {
                        barr.setdata(sklindex,chin, SkillMgr.skilldata[id,lv,2],SkillMgr.skillmeta[id,0],SkillMgr.skilldata[id,lv,1],SkillMgr.skillmeta[id,2]
                        ,SkillMgr.skillmeta[id,3],SkillMgr.skillmeta[id,4],SkillMgr.skilldata[id,lv,4],targetted);
                    }
                    // For skills with skillmeta[id,2] at 1, the cooldown is set and an effect
                    // marker plays on each remaining target.
                    if(SkillMgr.skillmeta[id,2]==1)
                    {
                        if(sklindex==0)
                        {
                            subject.tick[sklindex]=subject.spd;
                        }
                        else
                        {
                            subject.tick[sklindex]=SkillMgr.skilldata[id,lv,3];
                        }
                        for(int i=0;i<9;i++)
                        {
                            if((targetted&(256>>i))>0)
                            {
                                maintl.putdt(pstat[i]._x,pstat[i]._y,subject.isufo?Random.Range(36,40):maintl.EffectID[pstat[chin].id,sklindex],0,true,i);
                            }
                        }
                    }
                }
                if(targetted!=0 && canuseirregular(id))
                {
                    irregularskill(8,targetted,chin,id,pstat,barr,maintl,sklindex!=0);
                }
                // Healed returned damage can push the actor past mhp, so it is clamped here.
                if(subject.mhp<subject.hp)
                {
                    subject.hp=subject.mhp;
                }
                // Hook 11 runs at the end of every use that passed the islive and hook 10 check,
                // with 0 as the target. Unlike hooks 1, 2, 3, 4 and 8, it is not gated by
                // canuseirregular.
                irregularskill(11,0,chin,id,pstat,barr,maintl,sklindex!=0);
            }

        }
    }


    /// <summary>
    /// Returns true when skillmeta[id,1] is below 100. Only hooks 1, 2, 3, 4 and 8 are gated by it.
    /// The other irregularskill calls run for every skill.
    /// </summary>
    public bool canuseirregular(int id)
    {
        if(SkillMgr.skillmeta[id,1]<100)
        {
            return true;
        }
        return false;
    }




}
