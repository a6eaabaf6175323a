-- VIP 标识 (名为 Vip 的 GameObject, 挂 UILabel): 等级大于 0 时显示 "VIP<等级>", 否则隐藏
Vip = {}

local UILabel = luanet.ctype(luanet.import_type('UILabel'))

function Vip.RefreshUi(go, vip)
    local level = math.floor(tonumber(vip) or 0)
    local label = go:GetComponent(UILabel)
    if label then
        label.text = string.format('VIP%d', level)
    end
    go:SetActive(level > 0)
end
