SELECT ted.order_id, ted.sub_order_id, ted.test_id, ted.description, ted.result, ted.value,
       ted.min_val, ted.max_val, ted.value_type, ted.attribute, ted.test_textinfo
FROM evaprod.pd_lfd_run plr
JOIN evaprod.pd_lfd_ted ted ON ted.run_key_prt = plr.run_key_prt AND ted.run_seq_key = plr.run_seq_key
WHERE plr.runid = ':unitId' AND plr.run_key_prt = ':key' AND plr.run_seq_key = ':seq'
ORDER BY ted.order_id, ted.sub_order_id
