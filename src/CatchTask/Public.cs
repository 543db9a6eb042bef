/*
 * Builds the drop-down used to choose how further list pages are found, either set by hand or
 * extracted by a rule. It inherits the application-wide Public helpers.
 */
using System.Windows.Forms;

namespace WELVINEX.WebCatcher.CatchTask
{
    public class Public : WELVINEX.WebCatcher.Public
    {
        public Public()
        {
        }


        /// <summary>
        /// 构建选择获取下一页方式的选择按钮组
        /// </summary>
        /// <returns>列表选择下一页方式</returns>
        public static ComboBox GetMorePagesTypeComboBox()
        {
            ComboBox comboBox = new ComboBox();
            comboBox.Name = "catchObjectType";
            comboBox.Items.Add("手动设置");
            comboBox.Items.Add("使用规则提取");
            comboBox.SelectedIndex = 0;
            // DropDownList blocks typed text, so the value is always one of the two items.
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            return comboBox;
        }
    }
}
