-- 体力回复弹窗 (名为 PopupEnergyUsage_Lua 的 GameObject): 购买交给 MessageBox.PopupNoEnergyDialog; 购买与关闭都关掉弹窗
PopupEnergyUsage_Lua = {}

local BackBtn = luanet.ctype(luanet.import_type('BackBtn'))
local MessageBox = luanet.import_type('MessageBox')
local GlobalUtils = luanet.import_type('Common.GlobalUtils')

function PopupEnergyUsage_Lua.Init(go)
    go.transform:Find('BuyBtn'):GetComponent(BackBtn).onBtnClick = function()
        GlobalUtils.DestroyGameObject(go)
        MessageBox.PopupNoEnergyDialog('', nil)
    end
    go.transform:Find('CloseBtn'):GetComponent(BackBtn).onBtnClick = function()
        GlobalUtils.DestroyGameObject(go)
    end
end
