SELECT stn.visualisation_name, stn.equipment, stn.operator, stn.first_escalation, stn.second_escalation,
       stn.checked_transaction_type, stn.visualisation_flow, stn.is_first, stn.is_last, stn.is_locked, stn.last_used,
       COALESCE(prd.first_pass, 0) total_first_pass_qty, COALESCE(prd.first_fail, 0) total_first_fail_qty,
       COALESCE(prd.yield, 0) total_yield_qty, COALESCE(prd.run, 0) total_run,
       CASE WHEN prd.run > 0 THEN prd.first_pass * 100.0 / prd.run ELSE 0 END total_fpy_percentage
FROM andon.t_station stn
LEFT JOIN (SELECT sth.equipment, SUM(sth.first_pass_qty) first_pass, SUM(sth.first_fail_qty) first_fail,
                  SUM(sth.yield_qty) yield, SUM(sth.run_qty) run
           FROM andon.t_station_hour sth
           WHERE sth.affected_hour >= TO_TIMESTAMP(':startDate', 'YYYY-MM-DD HH24:MI:SS')
             AND sth.affected_hour < TO_TIMESTAMP(':endDate', 'YYYY-MM-DD HH24:MI:SS')
           GROUP BY sth.equipment) prd ON prd.equipment = stn.equipment
WHERE stn.prod_line = ':prodLine'
ORDER BY stn.visualisation_flow
