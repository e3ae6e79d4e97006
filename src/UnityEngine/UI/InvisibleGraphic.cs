/*
 * A Graphic that builds an empty mesh, so it draws nothing but still covers its rect and can
 * receive UI raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

// 見えない且つ、レイキャストを取る境界の判定用コンポーネント
namespace UnityEngine.UI
{
    public class InvisibleGraphic : Graphic   //Graphics以上で継承しなければならないので、親を変えることで裏技が使える。
    {


        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);
            vh.Clear();                     //ここで消去すれば透明になる。
        }
    }
}
