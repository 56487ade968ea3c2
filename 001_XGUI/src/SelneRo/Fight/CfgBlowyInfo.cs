using UnityEngine;
/// <summary>
/// 击飞属性 
/// </summary>
namespace SelneRo.Fight
{
    /// <summary>
    /// Knock-up settings record that Lua scripts read and fill.
    /// </summary>
    [XLua.CSharpCallLua]
    public class CfgBlowyInfo
    {
        public int id;
        /// <summary>
        /// 飞行过程是否受攻击影响
        /// </summary>
        public int fllowAttack;
        /// <summary>
        /// 是否会伤害主角
        /// </summary>
        public int hitPlayer;
        /// <summary>
        /// 飞行时间
        /// </summary>
        public float floatTime;
        /// <summary>
        /// 起飞速度
        /// </summary>
        public float upSpeed;
        /// <summary>
        /// 飞行夹角（角度）
        /// </summary>
        public int angle;
        /// <summary>
        /// 下降速度
        /// </summary>
        public float downSpeed;
        /// <summary>
        /// 重力值
        /// </summary>
        public float gravity;
        /// <summary>
        /// 接触地面后是否反弹 0不反弹 1反弹
        /// </summary>
        public int canRecover;
        /// <summary>
        /// 最高飞行
        /// </summary>
        public float maxHeight;
    }
}
