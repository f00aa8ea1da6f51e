/*
 * A wall switch that toggles the room light's on and off images and masks, and passes the new
 * state to the desk lamp.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level100_electricLight : MonoBehaviour
{
   [SerializeField] private Image mask1 = null;          // 增加本节点和mask2
   [SerializeField] private Image mask2 = null;          // 方便美术预览
   [SerializeField] private Image lightOpen = null;
   [SerializeField] private Image lightClose = null;
   [SerializeField] private Button switchButton = null;
   [SerializeField] private Level100_Light light = null;
   // 打开/关闭
   private bool open = true;

   void Start()
   {
      switchButton.onClick.AddListener(OnClickSwitchButton);
   }
   private void OnDestroy()
   {
      switchButton.onClick.RemoveAllListeners();
   }

   void OnClickSwitchButton()
   {
      // open starts true, so the first click turns the light off and enables both masks.
      open = !open;
      // 电灯
      mask1.enabled = !open;
      mask2.enabled = !open;
      lightOpen.enabled = open;
      lightClose.enabled = !open;
      // 台灯
      light.TriggerElectricLamp(open);
   }
}
